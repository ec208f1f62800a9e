<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundOverpaymentReceipt" Title="Overpayment Refund Receipt" %>
<wx:GroupBox ID="gbInfo" Title="Receipt" />
<wx:Label ID="lbAPTitle" Text="Application #" /><wx:Label ID="lbAPNo" Bind="PlanningApplication.ApplicationNumber" />
<wx:Label ID="lbAPTypeTitle" Text="Type" /><wx:Label ID="lbAPType" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:Label ID="lbAPTypeDesc" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Label ID="lbOverpayTitle" Text="Overpayment" /><wx:Label ID="lbOverpayAmt" />
<wx:Label ID="lbRefundAmtTitle" Text="Refunded" /><wx:Label ID="lbRefundAmt" />
<wx:Label ID="lbTransNoTitle" Text="Refund #" /><wx:Label ID="lbTransNo" />
<wx:Label ID="lbTransDateTimeTitle" Text="Date" /><wx:Label ID="lbTransDateTime" />
<wx:Label ID="lbCustomerTitle" Text="Customer" /><wx:Label ID="lbCustomer" />
<wx:Label ID="lbAddrTitle" Text="Address" /><wx:Label ID="lbAddr" />
<wx:NavigationBar ID="nbPlanFeeConfirmReceipt">
	<wx:Button ID="btnClose" Text="Close" OnClick="OnRefundOverpaymentClose" />
</wx:NavigationBar>
