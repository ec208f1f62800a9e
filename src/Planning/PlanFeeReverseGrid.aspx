<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeReverseGrid" Title="Reverse Fee Payment" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gFeeReverseGrid" Key="gcPaymentKey">
	<wx:GridColumn ID="gcPaymentKey" Title="Payment #" Bind="FeePayment.PaymentKey" />
	<wx:GridColumn ID="gcPaymentMethod" Title="Method" Bind="FeePayment.PaymentMethod" />
	<wx:GridColumn ID="gcPaymentDate" Title="Date" Bind="FeePayment.PaymentDateTime" />
	<wx:GridColumn ID="gcPaymentAmt" Title="Amount" Bind="FeePayment.PaymentAmount" />
</wx:Grid>
<wx:NavigationBar ID="nbPlanFeeReverseGrid">
	<wx:Button ID="btnNext" Text="Next" OnClick="OnFeeReverseGridNext" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeReverseClose" />
</wx:NavigationBar>
