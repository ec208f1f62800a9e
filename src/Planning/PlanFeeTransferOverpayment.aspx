<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeTransferOverpayment" Title="Transfer Overpayment" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:EditBox ID="ebTransferTo" Title="Transfer to" Bind="TransTo.ApplicationNumber" OnPopup="OnPlanApplicationsPopup" />
<wx:EditBox ID="ebOverpaymentAmt" Title="Overpayment" Bind="PlanningApplication.Application.TotalOverpayments" />
<wx:EditBox ID="ebTransferAmt" Title="Transfer Amount" Bind="FeeTransaction.Amount" />
<wx:EditBox ID="ebAdjReason" Title="Reason" Bind="FeeTransaction.Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" Bind="FeeTransaction.Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeeTransaction.Comments" />
<wx:NavigationBar ID="nbPlanFeeTransfer">
	<wx:Button ID="btnTransfer" Text="Transfer" OnClick="OnFeeTransferOverpayment" />
</wx:NavigationBar>
