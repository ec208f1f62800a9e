<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeVoidGrid" Title="Void Fee Payment" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gFeeVoidGrid" Key="gcPaymentKey">
	<wx:GridColumn ID="gcPaymentKey" Title="Payment #" Bind="FeePayment.PaymentKey" />
	<wx:GridColumn ID="gcPaymentMethod" Title="Method" Bind="FeePayment.PaymentMethod" />
	<wx:GridColumn ID="gcPaymentDate" Title="Date" Bind="FeePayment.PaymentDateTime" />
	<wx:GridColumn ID="gcPaymentAmt" Title="Amount" Bind="FeePayment.PaymentAmount" />
</wx:Grid>
<wx:NavigationBar ID="nbFeeVoidPayment">
	<wx:Button ID="btnVoid" Text="Void" OnClick="OnFeeVoidPayment" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeVoidClose" />
</wx:NavigationBar>
