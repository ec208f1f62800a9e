<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeeCreate" %>
<wx:GroupBox ID="Groupbox2" Title="Fee" />
<wx:EditBox ID="ebFeeCode" Title="Fee Code" Bind="Fee.FeeCode" />
<wx:EditBox ID="ebFeeDescription" Title="Description" Bind="Fee.FeeDescription" OnChange="OnFeeTextChange" />
<wx:EditBox ID="ebFeeGroup" Title="Fee Group" Bind="Fee.FeeGroup" OnPopup="OnFeeGroupPopup" />
<wx:EditBox ID="ebQtyDecVal" Title="Quantity" Bind="Fee.Quantity" OnChange="OnQtyChange" />
<wx:EditBox ID="ebValueDecVal" Title="Value" Bind="Fee.Value" OnChange="OnValueChange" />
<wx:EditBox ID="ebFeeAmount" Title="Amount" Bind="Fee.TotalAmount" />
<wx:GroupBox ID="Groupbox3" Title="Waive" />
<wx:DropDownBox ID="ddbWaive" Title="Waived" SelectedValue="None" OnChange="OnWaivedDropDownSelectionChanged">
	<wx:DropDownItem Value="None" Text="Not waived" />
	<wx:DropDownItem Value="Waive" Text="Waive" />
	<wx:DropDownItem Value="WaiveHide" Text="Waive and hide" />
</wx:DropDownBox>
<wx:CheckBox ID="cbWaived" Title="Waived" OnChange="OnWaivedCheckboxChange" />
<wx:CheckBox ID="cbLien" Title="Lien" />
<wx:HTMLComments ID="hcComments" Title="Comments" Bind="Fee.Comments" />
<wx:NavigationBar ID="NavigationBar1">
	<wx:Button ID="btnFeeDescPopup" Text="Fee Types" OnClick="OnFeeDescPopup" />
	<wx:Button ID="btnSave" Text="Save" OnClick="OnPlanFeeCreate" />
	<wx:Button ID="btnSaveClose" Text="Save and Close" OnClick="OnSaveAndClose" />
	<wx:Button ID="btnCancel" Text="Cancel" OnClick="ClosePlanFeeCreateWindow" />
</wx:NavigationBar>
