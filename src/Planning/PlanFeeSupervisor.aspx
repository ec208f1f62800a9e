<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeSupervisor" %>
<wx:GroupBox ID="gbFeeSupervisor" Title="Supervisor" />
<wx:EditBox ID="ebUserName" Title="User Name" Bind="SupervisorApproval.Supervisor.UserName" />
<wx:EditBox ID="ebPassword" Title="Password" />
<wx:Grid ID="gEscrowAccount" Key="gcAccountNumber" Bind="EscrowAccountCollection">
	<wx:GridColumn ID="gcAccountNumber" Title="Account #" Bind="AccountNumber" />
	<wx:GridColumn ID="gcAccountBalance" Title="Balance" Bind="AccountBalance" />
	<wx:GridColumn ID="gcAvailableBalance" Title="Available" Bind="AvailableBalance" />
</wx:Grid>
<wx:GroupBox ID="gbComments" Title="Comments" />
<wx:HTMLComments ID="HTMLSupervisorComments" Title="Comments" />
<wx:NavigationBar ID="nbFeeSupervisor">
	<wx:Button ID="btnApprove" Text="Approve" OnClick="OnApproval" />
</wx:NavigationBar>
