<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeRefundDeposits" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" />
<wx:EditBox ID="ebApplicationType" Title="Type" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" />
<wx:Grid ID="gApplicants" />
<wx:Grid ID="gDepositAccts" />
<wx:GroupBox ID="Groupbox2" Title="Refund" />
<wx:EditBox ID="ebAdjReason" Title="Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" />
<wx:NavigationBar ID="NBPlanFeeRefundDeposits" />
