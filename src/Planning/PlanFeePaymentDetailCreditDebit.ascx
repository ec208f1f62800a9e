<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebCardType" Title="Card Type" Bind="FeePayment.CardType" />
<wx:EditBox ID="ebCardNumber" Title="Card #" Bind="FeePayment.CardNumber" />
<wx:EditBox ID="ebCardName" Title="Cardholder" Bind="FeePayment.CardholderName" />
<wx:EditBox ID="ebCardBank" Title="Bank" Bind="FeePayment.CardBank" />
<wx:EditBox ID="ebExpireDate" Title="Expires" Bind="FeePayment.CardExpirationDate" />
<wx:EditBox ID="ebCardAuth" Title="Authorization" Bind="FeePayment.CardAuthorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
