/*
 * These tests check the fee creation applet through the host. Each test opens the applet, sets its
 * fields by control name and clicks Save. It then reads the stored Fee row or checks the host log.
 * A new fee is expected under key 9, so asserting that key 9 is null is how the refusal tests show
 * that nothing was saved.
 */
using System.Linq;
using Welririx.UI.Web.Controls;
using Xunit;

namespace PlanFee.Tests
{
	public class CreateTests : HostTest
	{
		/// <summary>
		/// The fee type is set by both code and description, and each is checked against the other.
		/// A description that does not fit the code is refused on its own.
		/// </summary>
		private void OpenWithFeeType(string code, string description)
		{
			Host.Open("PlanFeeCreateApplet", 2);
			Host.Set("ebFeeCode", code);
			Host.Set("ebFeeDescription", description);
		}

		[Fact]
		public void AFeeOfTheChosenTypeIsSavedWithItsQuantitysAmount()
		{
			OpenWithFeeType("APP", "Application Fee");
			Host.Set("ebQtyDecVal", "2.5");
			Host.Set("hcComments", "Second storey");
			Host.Click("btnSave");

			Said("page message: The fee was saved.");
			// Key 9 is where the first fee saved on top of the example data is expected. The 250
			// total is what the example data gives fee type APP at a quantity of 2.5.
			var fee = Row("Fee", "ApplicationFeeKey", 9);
			Assert.Equal(250m, fee["TotalAmount"]);
			Assert.Equal("PLAN", fee["FeeGroup"]);
			Assert.Equal("Unpaid", fee["FeeStatus"]);
			Assert.Equal("Second storey", fee["Comments"]);
		}

		[Fact]
		public void TheFeeTypesMinimumAndMaximumBoundTheAmount()
		{
			OpenWithFeeType("SIGN", "Sign Permit");
			Said("page message: The minimum fee amount of the fee type was applied.");
			// Choosing a type bounded by a minimum writes that minimum into the amount box
			// straight away, before any save.
			Assert.Equal("50", Host.CurrentView.Controls["ebFeeAmount"].Value);

			// Switching to another type applies that type's bound again, this time its maximum.
			Host.Set("ebFeeCode", "ACRE");
			Host.Set("ebFeeDescription", "Per Acre Fee");
			Said("page message: The maximum fee amount of the fee type was applied.");
			Assert.Equal("1000", Host.CurrentView.Controls["ebFeeAmount"].Value);
		}

		[Fact]
		public void AnUnknownDescriptionOrFeeGroupIsRefused()
		{
			OpenWithFeeType("APP", "Nonsense");
			Said("validation ebFeeDescription: Invalid value for Fee Type");

			Host.Set("ebFeeDescription", "Application Fee");
			Host.Set("ebFeeGroup", "XX");
			Host.Click("btnSave");
			Said("validation ebFeeGroup: Invalid value for Fee Group");
			Assert.Null(Row("Fee", "ApplicationFeeKey", 9));
		}

		[Fact]
		public void CommentsOverThreeHundredCharactersSaveNoFee()
		{
			OpenWithFeeType("APP", "Application Fee");
			// Comments of 301 characters are one over the 300 limit.
			Host.Set("hcComments", new string('x', 301));
			Host.Click("btnSave");

			Said("page message: Comments exceed max length of 300");
			Assert.Null(Row("Fee", "ApplicationFeeKey", 9));
		}

		[Fact]
		public void WaivingFollowsTheUsersRights()
		{
			OpenWithFeeType("APP", "Application Fee");
			Host.Set("ddbWaive", "WaiveHide");
			Host.Click("btnSave");
			Assert.Equal(true, Row("Fee", "ApplicationFeeKey", 9)["IsHiddenInApplication"]);

			OpenWithFeeType("APP", "Application Fee");
			Host.Set("ddbWaive", "Waive");
			// Clearing the description leaves no fee type. The waive list is then disabled and put
			// back to None, even though Waive was just chosen.
			Host.Set("ebFeeDescription", "");
			Assert.False(Host.CurrentView.Controls["ddbWaive"].Enabled);
			Assert.Equal("None", Host.CurrentView.Controls["ddbWaive"].Value);

			// Waive options depend on the signed-in user: a viewer is not offered WaiveHide.
			Host.SignIn("viewer");
			Host.Open("PlanFeeCreateApplet", 2);
			Assert.DoesNotContain("WaiveHide", ((DropDownBox) Host.CurrentView.Controls["ddbWaive"]).Items.Select(i => i.Value));
		}
	}
}
