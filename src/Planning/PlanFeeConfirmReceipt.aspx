<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeConfirmReceipt" %>
<wx:GroupBox ID="gbPayment" Title="Receipt" />
<wx:Label ID="lbAPTitle" Text="Application #" /><wx:Label ID="lbAPNo" Bind="PlanningApplication.ApplicationNumber" />
<wx:Label ID="lbAPTypeTitle" Text="Type" /><wx:Label ID="lbAPType" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:Label ID="lbAPTypeDesc" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Label ID="lbPaymentNoTitle" Text="Payment #" /><wx:Label ID="lbPaymentNo" Bind="FeePayment.PaymentKey" />
<wx:Label ID="lbPaymentDateTitle" Text="Date" /><wx:Label ID="lbPaymentDate" Bind="FeePayment.PaymentDateTime" />
<wx:Label ID="lbPaymentMethodTitle" Text="Method" /><wx:Label ID="lbPaymentMethod" Bind="FeePayment.PaymentMethod" />
<wx:Label ID="lbCustomerTitle" Text="Customer" /><wx:Label ID="lbCustomer" />
<wx:Label ID="lbAddrTitle" Text="Address" /><wx:Label ID="lbAddr" />
<wx:UserControlContainer ID="uccFeePaymentSwap" />
<wx:Grid ID="gFeesPaid" Key="gcFeeKey">
	<wx:GridColumn ID="gcFeeKey" Title="Fee #" />
	<wx:GridColumn ID="gcFeeDesc" Title="Description" />
	<wx:GridColumn ID="gcBudgetNo" Title="Budget #" />
	<wx:GridColumn ID="gcPaymentAmt" Title="Paid" />
</wx:Grid>
<wx:NavigationBar ID="nbPlanFeeConfirmReceipt">
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeConfirmClose" />
</wx:NavigationBar>
