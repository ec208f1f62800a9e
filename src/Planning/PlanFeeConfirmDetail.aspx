<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeConfirmDetail" %>
<wx:GroupBox ID="gbPayment" Title="Payment" />
<wx:EditBox ID="ebPaymentMethod" Title="Method" Bind="FeePayment.PaymentMethod" />
<wx:EditBox ID="ebPaymentRecdDate" Title="Received" Bind="FeePayment.PaymentDateTime" />
<wx:UserControlContainer ID="uccFeePaymentSwap" />
<wx:NavigationBar ID="nbFeePaymentConfirm">
	<wx:Button ID="btnConfirm" Text="Confirm" OnClick="OnFeePaymentConfirm" />
	<wx:Button ID="btnPrevious" Text="Previous" OnClick="OnFeeConfirmPrevious" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeConfirmClose" />
</wx:NavigationBar>
