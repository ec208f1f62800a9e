<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:Label ID="lbCashAmtTitle" Text="Cash Amount" /><wx:Label ID="lbCashAmt" Bind="FeePayment.PaymentAmount" />
<wx:Label ID="lbAmtConfirmedTitle" Text="Amount Confirmed" /><wx:Label ID="lbAmtConfirmed" Bind="FeePayment.AmountConfirmed" />
