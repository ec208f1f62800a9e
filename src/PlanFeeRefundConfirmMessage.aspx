<%@ Page Language="c#" Inherits="Welririx.CDR.PlanFeeRefundConfirmMessage" %>
<wx:GroupBox ID="GroupBox1" />
<wx:TextButton ID="tbFeeRefundConfirm" />
<wx:NavigationBar ID="NavigationBar1">
	<wx:Button ID="btnOk" Text="OK" OnClick="OnFeeRefundConfirmOK" />
	<wx:Button ID="btnCancel" Text="Cancel" OnClick="OnFeeRefundConfirmCancel" />
</wx:NavigationBar>
