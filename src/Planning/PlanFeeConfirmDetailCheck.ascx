<%@ Control Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeConfirmDetailCheck" %>
<wx:EditBox ID="ebCheckNumber" Title="Check #" Bind="FeePayment.CheckNumber" />
<wx:EditBox ID="ebCheckBank" Title="Bank" Bind="FeePayment.CheckIssuingBank" />
<wx:EditBox ID="ebCheckName" Title="Account Holder" Bind="FeePayment.CheckAccountholderName" />
<wx:EditBox ID="ebCheckID" Title="Check Writer ID" Bind="FeePayment.CheckwriterID" />
<wx:EditBox ID="ebPaymentAmt" Title="Check Amount" Bind="FeePayment.PaymentAmount" />
<wx:EditBox ID="ebAmtConfirmed" Title="Amount Confirmed" Bind="FeePayment.AmountConfirmed" />
<wx:EditBox ID="ebConfirmAmt" Title="Confirm Amount" DataType="Decimal" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
