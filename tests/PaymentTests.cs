/*
 * These tests cover reversing and confirming payments. Both use a grid then a detail page, moved
 * between with Next. They check the payment's status and amounts, the journal row and which page
 * the host ends on.
 */
using Xunit;

namespace PlanFee.Tests
{
	public class ReverseTests : HostTest
	{
		[Fact]
		public void ReversingAPaidPaymentJournalsItAndTheFeesOweItAgain()
		{
			Host.Open("PlanFeeReverseApplet", 2);
			Host.Select("gFeeReverseGrid", 1);
			// Next moves from the grid to the detail page, where the reason and authorization are
			// entered.
			Host.Click("btnNext");
			Host.Set("ebAdjReason", "Bounced check");
			Host.Set("ebAuth", "AUTH-7");
			Host.Click("btnReverse");

			Assert.Equal("Reversed", Row("Payment", "PaymentKey", 3)["Status"]);
			Assert.Equal(0m, Row("Fee", "ApplicationFeeKey", 4)["TotalPaidAmount"]);
			var journal = Row("FeeTransaction", "PaymentKey", 3);
			Assert.Equal("Bounced check", journal["Reason"]);
			Assert.Equal("AUTH-7", journal["Authorization"]);
			// The journal row holds the whole 1000 payment, and the fee's paid amount drops to
			// zero.
			Assert.Equal(1000m, journal["Amount"]);
		}

		[Fact]
		public void NextWithNothingTickedStaysOnTheGrid()
		{
			Host.Open("PlanFeeReverseApplet", 2);
			Host.Click("btnNext");

			Said("message: There is no selected payment");
			Assert.Equal("PlanFeeReverseGrid.aspx", Host.CurrentView.Name);
		}
	}

	public class ConfirmTests : HostTest
	{
		/// <summary>
		/// A null amount keeps the confirm amount the form starts with. The full-confirm test
		/// expects that to be the whole 60.
		/// </summary>
		private void ConfirmFirstPayment(string amount)
		{
			Host.Open("PlanFeeConfirmApplet", 2);
			Host.Select("gFeeConfirmGrid", 1);
			Host.Click("btnNext");
			if (amount != null) Host.Set("ebConfirmAmt", amount);
			Host.Click("btnConfirm");
		}

		[Fact]
		public void ConfirmingInFullPaysThePaymentAndTheReceiptListsItsFees()
		{
			Row("Payment", "PaymentKey", 2)["PaymentMethod"] = "Check";
			Row("Payment", "PaymentKey", 2)["CheckIssuingBank"] = "First Bank";
			ConfirmFirstPayment(null);

			Assert.Equal("Paid", Row("Payment", "PaymentKey", 2)["Status"]);
			Assert.Equal(60m, Row("Payment", "PaymentKey", 2)["AmountConfirmed"]);
			Assert.Equal("PlanFeeConfirmReceipt.aspx", Host.CurrentView.Name);
			// The receipt's customer label ends with a line break after the name.
			Assert.Equal("Ann B. Smith\n", Host.CurrentView.Controls["lbCustomer"].Value);
			Assert.Equal("First Bank", Host.CurrentView.Controls["ebCheckBank"].Value);
			var row = Assert.Single(((Welririx.UI.Web.Controls.Grid) Host.CurrentView.Controls["gFeesPaid"]).State.Rows);
			Assert.Equal(2, row.Key);
		}

		[Fact]
		public void APartConfirmationStaysAwaiting()
		{
			ConfirmFirstPayment("20");

			Assert.Equal("Awaiting", Row("Payment", "PaymentKey", 2)["Status"]);
			Assert.Equal(20m, Row("Payment", "PaymentKey", 2)["AmountConfirmed"]);
		}

		[Fact]
		public void MoreThanIsLeftConfirmsNothing()
		{
			// 61 is one more than the 60 payment, so nothing is confirmed.
			ConfirmFirstPayment("61");

			Said("message: Invalid Confirmed Amount - The total confirmed amount is greater than the payment amount");
			Assert.Equal(0m, Row("Payment", "PaymentKey", 2)["AmountConfirmed"]);
		}
	}
}
