/*
 * These tests check the void applet: a ticked payment is voided, its amount comes off the fee and
 * the applet closes. With nothing ticked, only a message is logged.
 */
using Xunit;

namespace PlanFee.Tests
{
	public class VoidTests : HostTest
	{
		[Fact]
		public void VoidingTheTickedPaymentTakesWhatItPaidOffTheFee()
		{
			Host.Open("PlanFeeVoidApplet", 2);
			Host.Select("gFeeVoidGrid", 1);
			Host.Click("btnVoid");

			Assert.Equal("Voided", Row("Payment", "PaymentKey", 2)["Status"]);
			Assert.Equal(0m, Row("Fee", "ApplicationFeeKey", 2)["TotalPaidAmount"]);
			// A successful void also closes the applet, as the host log shows.
			Said("closed: PlanFeeVoidApplet");
		}

		[Fact]
		public void VoidWithNothingTickedVoidsNothing()
		{
			Host.Open("PlanFeeVoidApplet", 2);
			Host.Click("btnVoid");

			Said("message: There is no selected payment");
			Assert.Equal("Awaiting", Row("Payment", "PaymentKey", 2)["Status"]);
		}
	}
}
