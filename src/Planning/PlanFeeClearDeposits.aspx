<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeClearDeposits" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gDepositAccts" Key="gcApplicationFeeKey" Bind="PlanningApplication.Application.Deposits">
	<wx:GridColumn ID="gcApplicationFeeKey" Title="Fee #" Bind="ApplicationFeeKey" />
	<wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="FeeDescription" />
	<wx:GridColumn ID="gcBalance" Title="Balance" Bind="DepositBalance" />
</wx:Grid>
<wx:GroupBox ID="Groupbox2" Title="Clear to" />
<wx:EditBox ID="ebBudgetNo" Title="Budget #" Bind="FeeTransaction.BudgetNumber" />
<wx:EditBox ID="ebAdjReason" Title="Reason" Bind="FeeTransaction.Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" Bind="FeeTransaction.Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeeTransaction.Comments" />
<wx:NavigationBar ID="NBPlanFeeClearDeposits">
	<wx:Button ID="btnClear" Text="Clear" OnClick="OnClearDeposits" />
</wx:NavigationBar>
