<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:Label ID="lbPaymentAmtTitle" Text="Amount" /><wx:Label ID="lbPaymentAmt" Bind="FeePayment.PaymentAmount" />
<wx:Label ID="lbAmtConfirmedTitle" Text="Amount Confirmed" /><wx:Label ID="lbAmtConfirmed" Bind="FeePayment.AmountConfirmed" />
