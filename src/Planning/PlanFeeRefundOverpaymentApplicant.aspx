<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundOverpaymentApplicant" Title="Refund Overpayment" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gApplicants" Key="gcApplicantKey" Bind="PlanningApplication.Applicants">
	<wx:GridColumn ID="gcApplicantKey" Title="Applicant #" Bind="ApplicantKey" />
	<wx:GridColumn ID="gcLastName" Title="Name" Bind="Contact.Identity.LastName" />
	<wx:GridColumn ID="gcPrimaryApplicant" Title="Primary" Bind="IsPrimary" />
	<wx:GridColumn ID="gcRespAccountHolder" Title="Account Holder" Bind="IsRespAccountHolder" />
</wx:Grid>
<wx:NavigationBar ID="nbPlanRefundOverpayment">
	<wx:Button ID="btnNext" Text="Next" Predefined="bID_Next" OnClick="OnRefundOverpaymentApplicantNext" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnRefundOverpaymentClose" />
</wx:NavigationBar>
