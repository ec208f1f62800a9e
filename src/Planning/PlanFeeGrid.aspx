<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeePayGrid" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" />
<wx:EditBox ID="ebApplicationType" Title="Type" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" />
<wx:Grid ID="gFeePayGrid">
	<wx:GridColumn ID="gcUnpaidAmt" Title="Owed" />
</wx:Grid>
<wx:NavigationBar ID="NavigationBar1" />
