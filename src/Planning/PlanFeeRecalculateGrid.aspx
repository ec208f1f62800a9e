<%@ Page Language="c#" Inherits="Welririx.UI.Web.Controls.Page" Title="Recalculate Fees" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gFeeRecalcGrid" Key="gcApplicationFeeKey">
	<wx:GridColumn ID="gcApplicationFeeKey" Title="Fee #" Bind="Fee.ApplicationFeeKey" />
	<wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="Fee.FeeDescription" />
	<wx:GridColumn ID="gcQuantity" Title="Quantity" Bind="Fee.Quantity" />
	<wx:GridColumn ID="gcTotalAmount" Title="Amount" Bind="Fee.TotalAmount" />
</wx:Grid>
<wx:NavigationBar ID="nbPlanFeeRecalculate">
	<wx:Button ID="btnRecalculate" Text="Recalculate" OnClick="OnFeeRecalculate" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeRecalcClose" />
</wx:NavigationBar>
