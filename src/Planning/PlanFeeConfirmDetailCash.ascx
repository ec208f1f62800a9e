<%@ Control Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeConfirmDetailCash" %>
<wx:EditBox ID="ebCashAmt" Title="Cash Amount" Bind="FeePayment.PaymentAmount" />
<wx:EditBox ID="ebAmtConfirmed" Title="Amount Confirmed" Bind="FeePayment.AmountConfirmed" />
<wx:EditBox ID="ebConfirmAmt" Title="Confirm Amount" DataType="Decimal" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
