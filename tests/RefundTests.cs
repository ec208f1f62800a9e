/*
 * These tests cover refunding paid fees and refunding overpayments. Fees that need approval go
 * through an extra Next to a supervisor page, where a user name and password are checked before
 * anything is refunded. Each test compares stored paid amounts or overpayment totals with the
 * example data to show whether a refund happened.
 */
using Xunit;

namespace PlanFee.Tests
{
	public class RefundTests : HostTest
	{
		private void OpenDetail(int row)
		{
			Host.Open("PlanFeeRefundApplet", 2);
			Host.Select("gFeeRefundGrid", row);
			Host.Click("btnNext");
		}

		/// <summary>
		/// Grid row 4 is a fee that needs approval. The second Next goes to the supervisor page
		/// before the refund is submitted.
		/// </summary>
		private void ApproveAs(string password)
		{
			OpenDetail(4);
			Host.Click("btnNext");
			Host.Set("ebUserName", "super");
			Host.Set("ebPassword", password);
			Host.Click("btnRefund");
		}

		[Fact]
		public void RefundingPartOfAPaidFeeJournalsIt()
		{
			OpenDetail(2);
			Host.Set("ebRefundAmount", "300");
			Host.Set("ebAdjReason", "Scaled back");
			Host.Click("btnRefund");

			// A refund of 300 from 800 paid leaves 500, and one Refund journal row records it.
			Assert.Equal(500m, Row("Fee", "ApplicationFeeKey", 4)["TotalPaidAmount"]);
			var journal = Row("FeeTransaction", "ApplicationFeeKey", 4);
			Assert.Equal("Refund", journal["Kind"]);
			Assert.Equal(300m, journal["Amount"]);
			Assert.Equal("Scaled back", journal["Reason"]);
		}

		[Fact]
		public void AFeeThatNeedsApprovalIsNotRefundedOnAWrongPassword()
		{
			ApproveAs("wrong");

			Said("validation ebPassword: Invalid Password");
			Assert.Equal(200m, Row("Fee", "ApplicationFeeKey", 7)["TotalPaidAmount"]);
		}

		[Fact]
		public void AFeeThatNeedsApprovalIsNotRefundedWithoutASupervisor()
		{
			OpenDetail(4);
			Host.Click("btnNext");
			Host.Click("btnRefund");

			Said("validation ebUserName: A supervisor user name is required");
			Assert.Equal("PlanFeeRefundSupervisor.aspx", Host.CurrentView.Name);
		}

		[Fact]
		public void MoreThanWasPaidIsRefused()
		{
			OpenDetail(2);
			// 800.01 is one cent over the 800 paid.
			Host.Set("ebRefundAmount", "800.01");
			Host.Click("btnRefund");

			Said("validation ebRefundAmount: Invalid Refund Amount");
			Assert.Equal(800m, Row("Fee", "ApplicationFeeKey", 4)["TotalPaidAmount"]);
		}

		[Fact]
		public void WhereDiscountsLeaveLessTheConfirmedRefundIsWhatIsAvailable()
		{
			ApproveAs("super1");
			Assert.Equal("PlanFeeRefundConfirmMessage.aspx", Host.CurrentView.Name);
			Host.Click("btnOk");

			// Fee 7 had 200 paid and ends at 50. The refund confirmed on the message page is what
			// remains available, and the supervisor's name is recorded on the journal row.
			Assert.Equal(50m, Row("Fee", "ApplicationFeeKey", 7)["TotalPaidAmount"]);
			Assert.Equal("super", Row("FeeTransaction", "ApplicationFeeKey", 7)["Supervisor"]);
		}

		[Fact]
		public void AFeeThatCannotBeLoadedAnyMoreOpensNoDetail()
		{
			Host.Open("PlanFeeRefundApplet", 2);
			Host.Select("gFeeRefundGrid", 2);
			var fee = Row("Fee", "ApplicationFeeKey", 4);
			// Removing the fee row after it is ticked means Next cannot load it, so the user stays
			// on the grid.
			fee.Table.Rows.Remove(fee);
			Host.Click("btnNext");

			Assert.Equal("PlanFeeRefundGrid.aspx", Host.CurrentView.Name);
		}
	}

	public class RefundOverpaymentTests : HostTest
	{
		private void Refund(string amount)
		{
			Host.Open("PlanFeeRefundOverpaymentApplet", 2);
			Host.Select("gApplicants", 2);
			Host.Click("btnNext");
			Host.Set("ebRefundAmt", amount);
		}

		[Fact]
		public void WithoutApprovalTheRefundIsMadeAtOnceAndShownOnTheReceipt()
		{
			Refund("30");
			Host.Click("btnRefund");

			// The 30 refund leaves 10 of the 40 overpayment. The refund row and the receipt name
			// the contact of the applicant ticked in row 2.
			Assert.Equal(10m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
			var refund = Row("RefundTransaction", "RefundTransactionNumber", 2);
			Assert.Equal(30m, refund["RefundAmount"]);
			Assert.Equal(3, refund["ContactKey"]);
			Assert.Equal("Bob Jones\n", Host.CurrentView.Controls["lbCustomer"].Value);
		}

		[Fact]
		public void WithApprovalASupervisorRefunds()
		{
			// The settings row is found through the value of its escrow-approval flag, and
			// overpayment refunds are then made to need approval too.
			Row("CDRSettings", "PayWithEscrowRequiresApproval", true)["RefundOverpaymentsRequiresApproval"] = true;
			Refund("30");
			// With approval on, an extra Next moves to the supervisor step.
			Host.Click("btnNext");
			Host.Click("btnRefund");
			Said("validation ebUserName: A supervisor user name is required");

			Host.Set("ebUserName", "super");
			Host.Set("ebPassword", "super1");
			Host.Click("btnRefund");
			Assert.Equal(10m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
		}

		[Fact]
		public void MoreThanTheOverpaymentIsRefused()
		{
			// 40.01 is one cent over the 40 overpayment.
			Refund("40.01");
			Host.Click("btnRefund");

			Said("validation ebRefundAmt: Invalid refund amount");
			Assert.Equal(40m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
		}
	}
}
