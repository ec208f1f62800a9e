<%@ Control Language="c#" Inherits="Welririx.CDR.Planning.PlanConfirmReceiptCreditDebit" %>
<wx:Label ID="lbCardTypeTitle" Text="Card Type" /><wx:Label ID="lbCardType" Bind="FeePayment.CardType" />
<wx:Label ID="lbCardNameTitle" Text="Cardholder" /><wx:Label ID="lbCardName" Bind="FeePayment.CardholderName" />
<wx:Label ID="lbCardBankTitle" Text="Bank" /><wx:Label ID="lbCardBank" Bind="FeePayment.CardBank" />
<wx:Label ID="lbCardAuthTitle" Text="Authorization" /><wx:Label ID="lbCardAuth" Bind="FeePayment.CardAuthorization" />
<wx:Label ID="lbExpireTitle" Text="Expires" /><wx:Label ID="lbExpire" Bind="FeePayment.CardExpirationDate" />
<wx:Label ID="lbCheckAmtTitle" Text="Amount" /><wx:Label ID="lbCheckAmt" Bind="FeePayment.PaymentAmount" />
<wx:Label ID="lbAmtConfirmedTitle" Text="Amount Confirmed" /><wx:Label ID="lbAmtConfirmed" Bind="FeePayment.AmountConfirmed" />
