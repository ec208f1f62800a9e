<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundDetail" %>
<wx:GroupBox ID="gbFeeRefund" Title="Refund" />
<wx:EditBox ID="ebFeeDescription" Title="Fee" Bind="Fee.FeeDescription" />
<wx:EditBox ID="ebFeeAmount" Title="Paid" />
<wx:EditBox ID="ebRefundAmount" Title="Refund Amount" Bind="Fee.TotalAmount" />
<wx:EditBox ID="ebAdjReason" Title="Reason" Bind="FeeTransaction.Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" Bind="FeeTransaction.Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeeTransaction.Comments" />
<wx:NavigationBar ID="nbFeeRefund">
	<wx:Button ID="btnRefund" Text="Refund" OnClick="OnFeeRefund" />
	<wx:Button ID="btnPrevious" Text="Previous" OnClick="OnFeeRefundPrevious" />
	<wx:Button ID="btnClose" Text="Close" Predefined="bID_Close" />
</wx:NavigationBar>
