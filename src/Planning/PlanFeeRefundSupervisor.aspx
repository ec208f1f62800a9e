<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundSupervisor" %>
<wx:GroupBox ID="gbFeeRefundSupervisor" Title="Supervisor" />
<wx:EditBox ID="ebUserName" Title="User Name" Bind="SupervisorApproval.Supervisor.UserName" />
<wx:EditBox ID="ebPassword" Title="Password" />
<wx:GroupBox ID="gbComments" Title="Comments" />
<wx:HTMLComments ID="HTMLSupervisorComments" Title="Comments" />
<wx:NavigationBar ID="nbFeeRefundSupervisor">
	<wx:Button ID="btnRefund" Text="Refund" OnClick="OnFeeRefund" />
	<wx:Button ID="btnPrevious" Text="Previous" OnClick="OnFeeRefundPrevious" />
	<wx:Button ID="btnClose" Text="Close" Predefined="bID_Close" />
</wx:NavigationBar>
