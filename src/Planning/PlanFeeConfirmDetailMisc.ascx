<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebPaymentAmt" Title="Amount" Bind="FeePayment.PaymentAmount" />
<wx:EditBox ID="ebAmtConfirmed" Title="Amount Confirmed" Bind="FeePayment.AmountConfirmed" />
<wx:EditBox ID="ebConfirmAmt" Title="Confirm Amount" DataType="Decimal" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
