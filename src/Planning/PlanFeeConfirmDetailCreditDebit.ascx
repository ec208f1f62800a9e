<%@ Control Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeConfirmDetailCreditDebit" %>
<wx:EditBox ID="ebCardType" Title="Card Type" Bind="FeePayment.CardType" />
<wx:EditBox ID="ebCardName" Title="Cardholder" Bind="FeePayment.CardholderName" />
<wx:EditBox ID="ebCardBank" Title="Bank" Bind="FeePayment.CardBank" />
<wx:EditBox ID="ebCardAuth" Title="Authorization" Bind="FeePayment.CardAuthorization" />
<wx:EditBox ID="ebExpireDate" Title="Expires" Bind="FeePayment.CardExpirationDate" />
<wx:EditBox ID="ebPaymentAmt" Title="Amount" Bind="FeePayment.PaymentAmount" />
<wx:EditBox ID="ebAmtConfirmed" Title="Amount Confirmed" Bind="FeePayment.AmountConfirmed" />
<wx:EditBox ID="ebConfirmAmt" Title="Confirm Amount" DataType="Decimal" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
