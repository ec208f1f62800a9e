<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeReverseDetail" Title="Reverse Fee Payment" %>
<wx:GroupBox ID="gbPayment" Title="Reversal" />
<wx:EditBox ID="ebAdjReason" Title="Reason" Bind="FeeTransaction.Reason" />
<wx:EditBox ID="ebAuth" Title="Authorization" Bind="FeeTransaction.Authorization" />
<wx:EditBox ID="ebComments" Title="Comments" Bind="FeeTransaction.Comments" />
<wx:NavigationBar ID="nbFeePaymentReverse">
	<wx:Button ID="btnReverse" Text="Reverse" OnClick="OnFeePaymentReverse" />
	<wx:Button ID="btnPrevious" Text="Previous" OnClick="OnFeeReversePrevious" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeeReverseClose" />
</wx:NavigationBar>
