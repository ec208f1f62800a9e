/*
 * These tests cover the waive, recalculate, clear-deposit and transfer-overpayment applets. They
 * tick grid rows by position, act with a button and then read the stored rows. Several tests first
 * change FeeType or Fee rows in the store to set up the case under test. The refusal tests compare
 * balances against their example-data values to show that nothing changed.
 */
using Xunit;

namespace PlanFee.Tests
{
	public class WaiveTests : HostTest
	{
		[Fact]
		public void WaivingTheTickedFeesHidesThemWhereAsked()
		{
			Host.Open("PlanFeeWaiveApplet", 2);
			// Ticking rows 1 and 2 updates the total of the selected fees shown on the form (150)
			// before anything is saved.
			Host.Select("gFeeWaiveGrid", 1, 2);
			Assert.Equal(150m, Host.CurrentView.Controls["ebTotalSelectedFees"].Value);
			Host.Set("ebWaiveComment", "Hardship");
			Host.Set("cbHideInApplication", "true");
			Host.Click("btnWaive");

			var fee = Row("Fee", "ApplicationFeeKey", 3);
			Assert.Equal("FeeWaived", fee["FeeStatus"]);
			Assert.Equal("Hardship", fee["WaiveComment"]);
			Assert.Equal(true, fee["IsHiddenInApplication"]);
		}

		[Fact]
		public void WaiveWithNothingTickedSaysSo()
		{
			Host.Open("PlanFeeWaiveApplet", 2);
			Host.Click("btnWaive");

			Said("message: There are no selected fees");
			// When nothing is ticked, fee 2 stays unwaived and only a message is logged.
			Assert.Equal(false, Row("Fee", "ApplicationFeeKey", 2)["IsWaived"]);
		}

		[Fact]
		public void TheHideBoxFollowsTheUsersRightsAndThePenaltyStaysHidden()
		{
			Host.Open("PlanFeeWaiveApplet", 2);
			Assert.True(Host.CurrentView.Controls["cbHideInApplication"].Visible);
			// The clerk sees the hide box but not the penalty waive button. A viewer also loses
			// the hide box.
			Assert.False(Host.CurrentView.Controls["btnWaivePenalty"].Visible);

			Host.SignIn("viewer");
			Host.Open("PlanFeeWaiveApplet", 2);
			Assert.False(Host.CurrentView.Controls["cbHideInApplication"].Visible);
		}
	}

	public class RecalculateTests : HostTest
	{
		/// <summary>
		/// With no rows passed, Select ticks nothing, which is how the empty case is tested.
		/// </summary>
		private void Recalculate(params int[] rows)
		{
			Host.Open("PlanFeeRecalculateApplet", 2);
			Host.Select("gFeeRecalcGrid", rows);
			Host.Click("btnRecalculate");
		}

		[Fact]
		public void TheTickedFeeFollowsItsFeeTypesValue()
		{
			// Recalculation reads the fee type's current Value from the store, so changing it here
			// is enough to change the result.
			Row("FeeType", "FeeTypeKey", 2)["Value"] = 130m;
			Recalculate(1);

			Assert.Equal(130m, Row("Fee", "ApplicationFeeKey", 2)["TotalAmount"]);
		}

		[Fact]
		public void TheAmountStaysWithinTheFeeTypesMinimumAndMaximum()
		{
			Row("FeeType", "FeeTypeKey", 3)["Value"] = 10m;
			Row("FeeType", "FeeTypeKey", 2)["UseMaximumFeeAmount"] = true;
			Row("FeeType", "FeeTypeKey", 2)["MaximumFeeAmount"] = 90m;
			// Fee 3 ends at 50 even though its value was set to 10, and fee 2 is capped at the 90
			// maximum set just above.
			Recalculate(1, 2);

			Assert.Equal(90m, Row("Fee", "ApplicationFeeKey", 2)["TotalAmount"]);
			Assert.Equal(50m, Row("Fee", "ApplicationFeeKey", 3)["TotalAmount"]);
		}

		[Fact]
		public void NothingTickedRecalculatesNothing()
		{
			Recalculate();

			Said("message: There are no selected fees");
		}
	}

	public class ClearDepositsTests : HostTest
	{
		[Fact]
		public void ClearingADepositJournalsItsBalanceToTheBudgetNumber()
		{
			Host.Open("PlanFeeClearDepositsApplet", 2);
			Host.Select("gDepositAccts", 1);
			Host.Set("ebBudgetNo", "900-1");
			Host.Set("ebAdjReason", "Project closed");
			Host.Click("btnClear");

			// Clearing sets both the fee's deposit balance and the application's deposit total to
			// zero. It writes the 500 balance as one journal row that carries the budget number
			// and reason.
			Assert.Equal(0m, Row("Fee", "ApplicationFeeKey", 5)["DepositBalance"]);
			Assert.Equal(0m, Row("Application", "ApplicationKey", 2)["TotalDeposits"]);
			var journal = Row("FeeTransaction", "ApplicationFeeKey", 5);
			Assert.Equal(500m, journal["Amount"]);
			Assert.Equal("900-1", journal["BudgetNumber"]);
			Assert.Equal("Project closed", journal["Reason"]);
		}

		[Fact]
		public void NothingTickedClearsNothing()
		{
			Host.Open("PlanFeeClearDepositsApplet", 2);
			Host.Click("btnClear");

			Said("message: There are no selected deposits");
			Assert.Equal(500m, Row("Fee", "ApplicationFeeKey", 5)["DepositBalance"]);
		}
	}

	public class TransferTests : HostTest
	{
		/// <summary>
		/// A null target picks application 2 from the lookup popup. Any other value, including an
		/// empty string, is typed straight into the box.
		/// </summary>
		private void Transfer(string amount, string to = null)
		{
			Host.Open("PlanFeeTransferOverpaymentApplet", 2);
			Host.Set("ebTransferAmt", amount);
			if (to != null) Host.Set("ebTransferTo", to);
			else
			{
				Host.Click("ebTransferTo");
				Host.Pick(2);
			}
			Host.Set("ebAdjReason", "Moved");
			Host.Click("btnTransfer");
		}

		[Fact]
		public void TransferMovesTheCreditToTheApplicationPickedInThePopup()
		{
			Transfer("15");

			// The application starts with an overpayment of 40: 15 moves out, leaving 25, and the
			// picked application gains 15.
			Assert.Equal(25m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
			Assert.Equal(15m, Row("Application", "ApplicationKey", 3)["TotalOverpayments"]);
			Assert.Equal("Moved", Row("FeeTransaction", "Kind", "TransferIn")["Reason"]);
		}

		[Fact]
		public void AnAmountAboveTheOverpaymentIsRefused()
		{
			// 40.01 is one cent over the 40 overpayment.
			Transfer("40.01", "P-1002");

			Said("validation ebTransferAmt: Invalid transfer amount");
			Assert.Equal(40m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
		}

		[Fact]
		public void NoApplicationOrAnUnknownOneTransfersNothing()
		{
			// An empty target moves nothing and logs no validation message that this test checks.
			Transfer("5", "");
			Assert.Equal(40m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
			Transfer("15", "P-9999");

			Said("validation ebTransferTo: Invalid application number");
			// An unknown application number keeps the user on the transfer page and writes no
			// outgoing journal row.
			Assert.Equal("PlanFeeTransferOverpayment.aspx", Host.CurrentView.Name);
			Assert.Equal(40m, Row("Application", "ApplicationKey", 2)["TotalOverpayments"]);
			Assert.Null(Row("FeeTransaction", "Kind", "TransferOut"));
		}
	}
}
