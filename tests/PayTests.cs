/*
 * These tests cover paying fees: ticking fees, adding payments, paying and, for escrow, supervisor
 * approval. They then check fee status, the payment row, the application's overpayment total and
 * escrow balances. Later steps build on state left by earlier ones in the same test, such as the
 * payment under key 4 that is then reversed.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Xunit;

namespace PlanFee.Tests
{
	public class PayTests : HostTest
	{
		/// <summary>
		/// Passing null leaves the payment amount as the form fills it in. The first test relies on
		/// that being the 50 owed.
		/// </summary>
		private void AddPayment(string amount)
		{
			Host.Click("btnAddPayment");
			if (amount != null) Host.Set("ebPaymentAmount", amount);
			Host.Click("btnSave");
		}

		[Fact]
		public void OnePaymentOfTheBalancePaysBothTickedFees()
		{
			Host.Open("PlanFeePayApplet", 2);
			Host.Select("gFeePayGrid", 1, 2);
			Assert.Equal(50m, Host.CurrentView.Controls["ebAmountOwed"].Value);
			AddPayment(null);
			Host.Click("btnPay");

			Assert.Equal("Paid", Row("Fee", "ApplicationFeeKey", 2)["FeeStatus"]);
			Assert.Equal("Paid", Row("Fee", "ApplicationFeeKey", 3)["FeeStatus"]);
			var payment = Row("Payment", "PaymentKey", 4);
			Assert.Equal(50m, payment["PaymentAmount"]);
			Assert.Equal("Awaiting", payment["Status"]);
			Assert.Equal("Carol Clerk", payment["TakenBy"]);
			// Paying exactly what is owed leaves no overpayment on the application.
			Assert.Equal(0m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
		}

		[Fact]
		public void WhatIsPaidBeyondTheFeesBecomesCreditOnceConfirmed()
		{
			Host.Open("PlanFeePayApplet", 2);
			Host.Select("gFeePayGrid", 2);
			AddPayment("100");
			Host.Click("btnPay");
			// Paying more than is owed asks for confirmation first. The fees are paid and the rest
			// is kept as credit only after BtnOk.
			Said("message: The payments are more than the amount owed; the rest is kept as an overpayment. Continue? [BtnOk BtnHelp BtnCancel]");
			Host.Answer("BtnOk");

			Assert.Equal("Paid", Row("Fee", "ApplicationFeeKey", 3)["FeeStatus"]);
			Assert.Equal(90m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
		}

		[Fact]
		public void AnEscrowPaymentAboveTheAvailableBalanceNeedsASupervisor()
		{
			// The account holds 300, so the 50 payment would leave 250, below the 260 minimum set
			// here. That is what sends the payment to the supervisor page.
			Row("EscrowAccount", "AccountNumber", "ESC-1")["MinimumAccountBalanceValue"] = 260m;
			Host.Open("PlanFeePayApplet", 2);
			Host.Select("gApplicants", 2);
			Host.Select("gFeePayGrid", 1, 2);
			Host.Click("btnAddPayment");
			Host.Select("gEscrowAccount", 1);
			Host.Click("btnSave");
			Host.Click("btnPay");
			Assert.Equal("PlanFeeSupervisor.aspx", Host.CurrentView.Name);

			Host.Click("btnApprove");
			Said("validation ebUserName: A supervisor user name is required");
			// A missing user name, and then a wrong password, each leave the balance at 300.
			Assert.Equal(300m, Row("EscrowAccount", "AccountNumber", "ESC-1")["AccountBalance"]);

			Host.Set("ebUserName", "super");
			Host.Set("ebPassword", "wrong");
			Host.Click("btnApprove");
			Said("validation ebPassword: Invalid Password");
			Assert.Equal(300m, Row("EscrowAccount", "AccountNumber", "ESC-1")["AccountBalance"]);

			Host.Set("ebPassword", "super1");
			Host.Click("btnApprove");
			Assert.Equal(250m, Row("EscrowAccount", "AccountNumber", "ESC-1")["AccountBalance"]);
			// The payment is recorded against the contact of the applicant ticked in row 2.
			Assert.Equal(3, Row("Payment", "PaymentKey", 4)["ContactKey"]);

			// Reversing the escrow payment puts the 50 back, returning the account to 300.
			Host.Open("PlanFeeReverseApplet", 2);
			Host.Select("gFeeReverseGrid", 2);
			Host.Click("btnNext");
			Host.Set("ebAdjReason", "Wrong account");
			Host.Click("btnReverse");
			Assert.Equal("Reversed", Row("Payment", "PaymentKey", 4)["Status"]);
			Assert.Equal(300m, Row("EscrowAccount", "AccountNumber", "ESC-1")["AccountBalance"]);
		}

		[Fact]
		public void TickingAnotherApplicantOffersThatApplicantsEscrowAccounts()
		{
			// Swapping the two applicants' contacts changes whose escrow accounts each applicant
			// row offers.
			Row("Applicant", "ApplicantKey", 2)["ContactKey"] = 3;
			Row("Applicant", "ApplicantKey", 3)["ContactKey"] = 2;
			Host.Open("PlanFeePayApplet", 2);
			Host.Select("gFeePayGrid", 2);
			Host.Select("gApplicants", 2);
			Host.Click("btnAddPayment");
			Host.Set("ddbPaymentMethod", "Escrow");
			Assert.Empty(((Grid) Host.CurrentView.Controls["gEscrowAccount"]).State.Rows);

			// The payment form is closed before another applicant is ticked and the form is opened
			// again.
			Host.Click("btnClose");
			Host.Select("gApplicants", 1);
			Host.Click("btnAddPayment");
			Assert.Equal("ESC-1", ((Grid) Host.CurrentView.Controls["gEscrowAccount"]).State.Rows.Single().Key);
		}

		[Fact]
		public void TickedFeesWithNoPaymentAreNotPaid()
		{
			Row("Application", "ApplicationKey", 2)["TotalOverpayments"] = 0m;
			Host.Open("PlanFeePayApplet", 2);
			// The paid amount is raised after the applet has opened, so the stored row now differs
			// from what the grid loaded.
			Row("Fee", "ApplicationFeeKey", 2)["TotalPaidAmount"] = 150m;
			Host.Select("gFeePayGrid", 1);
			Host.Select("gFeePayGrid", 2);
			Host.Click("btnPay");
			Host.Answer("BtnOk");

			Said("message: There are no payments entered");
			Assert.Equal("Unpaid", Row("Fee", "ApplicationFeeKey", 3)["FeeStatus"]);
		}
	}
}
