<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid ID="gEscrowAccount" Key="gcAccountNumber" Bind="EscrowAccountCollection">
	<wx:GridColumn ID="gcAccountNumber" Title="Account #" Bind="AccountNumber" />
	<wx:GridColumn ID="gcAccountBalance" Title="Balance" Bind="AccountBalance" />
	<wx:GridColumn ID="gcMinimumBalance" Title="Minimum" Bind="MinimumAccountBalanceValue" />
	<wx:GridColumn ID="gcAvailableBalance" Title="Available" Bind="AvailableBalance" />
</wx:Grid>
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
