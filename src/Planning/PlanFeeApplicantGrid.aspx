<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeePayApplicantGrid" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" />
<wx:EditBox ID="ebApplicationType" Title="Type" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" />
<wx:Grid ID="gApplicants">
	<wx:GridColumn ID="gcPlanApplicantKey" Title="Applicant #" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" />
