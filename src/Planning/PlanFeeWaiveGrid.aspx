<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeWaiveGrid" Title="Waive Fees" %>
<wx:GroupBox ID="GroupBox1" Title="Fees" />
<wx:Grid ID="gFeeWaiveGrid" Key="gcApplicationFeeKey" OnSelect="OnFeeSelect">
	<wx:GridColumn ID="gcApplicationFeeKey" Title="Fee #" Bind="Fee.ApplicationFeeKey" />
	<wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="Fee.FeeDescription" />
	<wx:GridColumn ID="gcTotalAmount" Title="Amount" Bind="Fee.TotalAmount" />
	<wx:GridColumn ID="gcPenaltyAmount" Title="Unpaid Penalty" Bind="Fee.TotalUnpaidPenaltyAmount" InternalColumnID="TotalUnpaidPenaltyAmount" />
</wx:Grid>
<wx:EditBox ID="ebTotalSelectedFees" Title="Total Selected" DataType="Decimal" />
<wx:EditBox ID="ebWaiveComment" Title="Comment" />
<wx:CheckBox ID="cbHideInApplication" Title="Hide in application" />
<wx:NavigationBar ID="nbPlanFeeWaive">
	<wx:Button ID="btnWaive" Text="Waive" OnClick="OnFeeWaive" />
	<wx:Button ID="btnWaivePenalty" Text="Waive Penalty" OnClick="OnWaiveLineItemPenalty" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeWaiveClose" />
</wx:NavigationBar>
