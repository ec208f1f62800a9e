<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundOverpayment" Title="Refund Overpayment" %>
<wx:GroupBox ID="GroupBox1" Title="Refund" />
<wx:EditBox ID="ebOverpaymentAmt" Title="Overpayment" Bind="PlanningApplication.Application.TotalOverpayments" />
<wx:EditBox ID="ebRefundAmt" Title="Refund Amount" Bind="FeeTransaction.Amount" />
<wx:EditBox ID="ebAdjReason" Title="Reason" Bind="FeeTransaction.Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" Bind="FeeTransaction.Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeeTransaction.Comments" />
<wx:NavigationBar ID="nbPlanRefundOverpaymentDetail">
	<wx:Button ID="btnNext" Text="Next" Predefined="bID_Next" OnClick="OnFeeRefundDetailOverpaymentNext" />
	<wx:Button ID="btnRefund" Text="Refund" OnClick="OnFeeRefundDetailOverpaymentNext" />
	<wx:Button ID="btnPrevious" Text="Previous" OnClick="OnFeeRefundPrevious" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnRefundOverpaymentClose" />
</wx:NavigationBar>
