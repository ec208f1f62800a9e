<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebCheckNumber" Title="Check #" Bind="FeePayment.CheckNumber" />
<wx:EditBox ID="ebCheckBank" Title="Bank" Bind="FeePayment.CheckIssuingBank" />
<wx:EditBox ID="ebCheckName" Title="Account Holder" Bind="FeePayment.CheckAccountholderName" />
<wx:EditBox ID="ebCheckID" Title="Check Writer ID" Bind="FeePayment.CheckwriterID" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
