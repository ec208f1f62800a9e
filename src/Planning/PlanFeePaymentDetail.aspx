<%@ Page Language="c#" Inherits="Welririx.UI.Web.Controls.Page" Title="Fee Payment" %>
<wx:DropDownBox ID="ddbPaymentMethod" Title="Method" Bind="FeePayment.PaymentMethod" OnChange="OnPaymentMethodSelect">
	<wx:DropDownItem Value="PPaymentCash" Text="Cash" />
	<wx:DropDownItem Value="PPaymentCheck" Text="Check" />
	<wx:DropDownItem Value="PPaymentCredit" Text="Credit" />
	<wx:DropDownItem Value="PPaymentDebit" Text="Debit" />
	<wx:DropDownItem Value="PPaymentEscrow" Text="Escrow" />
	<wx:DropDownItem Value="PPaymentMisc" Text="Miscellaneous" />
</wx:DropDownBox>
<wx:EditBox ID="ebPaymentAmount" Title="Amount" Bind="FeePayment.PaymentAmount" />
<wx:EditBox ID="ebPaymentRecdDate" Title="Received" Bind="FeePayment.PaymentDateTime" />
<wx:UserControlContainer ID="uccFeePaymentSwap" />
<wx:NavigationBar ID="nbFeePaymentDetail">
	<wx:Button ID="btnSave" Text="Save" OnClick="OnFeePaymentDetailSave" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeePaymentDetailClose" />
</wx:NavigationBar>
