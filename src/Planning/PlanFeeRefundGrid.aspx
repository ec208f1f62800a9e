<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundGrid" Title="Refund Fee" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gFeeRefundGrid" Key="gcApplicationFeeKey">
	<wx:GridColumn ID="gcApplicationFeeKey" Title="Fee #" Bind="Fee.ApplicationFeeKey" />
	<wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="Fee.FeeDescription" />
	<wx:GridColumn ID="gcTotalAmount" Title="Amount" Bind="Fee.TotalAmount" />
	<wx:GridColumn ID="gcTotalPaid" Title="Paid" Bind="Fee.TotalPaidAmount" />
</wx:Grid>
<wx:NavigationBar ID="nbPlanFeeRefund">
	<wx:Button ID="btnNext" Text="Next" OnClick="OnFeeRefundGridNext" />
	<wx:Button ID="btnClose" Text="Close" Predefined="bID_Close" />
</wx:NavigationBar>
