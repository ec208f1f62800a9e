<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanFeePayment" Title="Pay Fees" %>
<wx:GroupBox ID="GroupBox1" Title="Planning Application" />
<wx:EditBox ID="ebApNumber" Title="Application #" Bind="PlanningApplication.ApplicationNumber" />
<wx:EditBox ID="ebApplicationType" Title="Type" Bind="PlanningApplication.ApplicationType.ApplicationType" />
<wx:EditBox ID="ebApplTypeDesc" Title="Type Description" Bind="PlanningApplication.ApplicationType.Description" />
<wx:Grid ID="gApplicants" Key="gcApplicantKey" Bind="PlanningApplication.Applicants" OnSelect="OngApplicantsSelect">
	<wx:GridColumn ID="gcApplicantKey" Title="Applicant #" Bind="ApplicantKey" />
	<wx:GridColumn ID="gcContactKey" Title="Contact #" Bind="Contact.ContactKey" HideAlways="true" />
	<wx:GridColumn ID="gcLastName" Title="Name" Bind="Contact.Identity.LastName" />
	<wx:GridColumn ID="gcPrimaryApplicant" Title="Primary" Bind="IsPrimary" />
	<wx:GridColumn ID="gcRespAccountHolder" Title="Account Holder" Bind="IsRespAccountHolder" />
</wx:Grid>
<wx:Grid ID="gFeePayGrid" Key="gcApplicationFeeKey" OnSelect="OnFeeSelect">
	<wx:GridColumn ID="gcApplicationFeeKey" Title="Fee #" Bind="Fee.ApplicationFeeKey" />
	<wx:GridColumn ID="gcFeeDescription" Title="Description" Bind="Fee.FeeDescription" />
	<wx:GridColumn ID="gcFeeStatus" Title="Status" Bind="Fee.FeeStatus" />
	<wx:GridColumn ID="gcTotalAmount" Title="Amount" Bind="Fee.TotalAmount" />
	<wx:GridColumn ID="gcUnpaidAmt" Title="Owed" Bind="Fee.AmountDue" />
	<wx:GridColumn ID="gcBudgetNumber" Title="Budget #" Bind="Fee.BudgetNumber" />
	<wx:GridColumn ID="gcFeeType" Title="Fee Type" Bind="Fee.FeeType" HideAlways="true" />
</wx:Grid>
<wx:EditBox ID="ebTotalSelectedFees" Title="Selected Fees" DataType="Decimal" />
<wx:EditBox ID="ebOverPayments" Title="Overpayments" DataType="Decimal" />
<wx:EditBox ID="ebAmountOwed" Title="Amount Owed" DataType="Decimal" />
<wx:GroupBox ID="Groupbox3" Title="At-cost Fees" />
<wx:Grid ID="gAtCostFees" Key="gcACApplicationFeeKey" OnSelect="OnAtCostFeeSelect">
	<wx:GridColumn ID="gcACApplicationFeeKey" Title="Fee #" Bind="Fee.ApplicationFeeKey" />
	<wx:GridColumn ID="gcACFeeDescription" Title="Description" Bind="Fee.FeeDescription" />
	<wx:GridColumn ID="gcACFeeStatus" Title="Status" Bind="Fee.FeeStatus" />
	<wx:GridColumn ID="gcACTotalAmount" Title="Amount" Bind="Fee.TotalAmount" />
	<wx:GridColumn ID="gcACFeeType" Title="Fee Type" Bind="Fee.FeeType" HideAlways="true" />
</wx:Grid>
<wx:EditBox ID="ebTotalAtCostSelected" Title="Selected At-cost Fees" DataType="Decimal" />
<wx:EditBox ID="ebDepositBalance" Title="Deposits" Bind="PlanningApplication.Application.TotalDeposits" />
<wx:GroupBox ID="Groupbox2" Title="Payments" />
<wx:Grid ID="gFeePayments" Key="gcPaymentKey" OnEdit="OnFeePaymentChangeRow" OnDelete="OnFeePaymentDeleteRow">
	<wx:GridColumn ID="gcPaymentKey" Title="#" />
	<wx:GridColumn ID="gcPaymentMethod" Title="Method" />
	<wx:GridColumn ID="gcPaymentDate" Title="Date" />
	<wx:GridColumn ID="gcPaymentAmt" Title="Amount" />
	<wx:GridColumn ID="gcPaymentDesc" Title="Details" />
</wx:Grid>
<wx:EditBox ID="ebTotalPayments" Title="Total Payments" DataType="Decimal" />
<wx:EditBox ID="ebBalance" Title="Balance" DataType="Decimal" />
<wx:NavigationBar ID="NavigationBar1">
	<wx:Button ID="btnAddPayment" Text="Add Payment" OnClick="OnFeePaymentAddRow" />
	<wx:Button ID="btnPay" Text="Pay" OnClick="ConfirmPayment" />
	<wx:Button ID="btnClose" Text="Close" OnClick="OnFeePayClose" />
</wx:NavigationBar>
