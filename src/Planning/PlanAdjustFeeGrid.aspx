<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanAdjustFeeGrid" Title="Adjust Fee" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" />
<wx:EditBox ID="ebApplicationType" Title="Type" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" />
<wx:Grid ID="gAdjustFeeGrid" />
<wx:NavigationBar ID="nbPlanAdjustFee" />
