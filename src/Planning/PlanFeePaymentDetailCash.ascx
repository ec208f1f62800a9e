<%@ Control Language="c#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeePayment.Comments" />
