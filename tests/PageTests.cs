/*
 * These tests check two pages directly rather than through an applet flow. One runs the supervisor
 * page's init by reflection and checks its title. The other opens the adjust-fee detail page and
 * checks its title and controls.
 */
using System.Reflection;
using Welririx.CDR.Planning;
using Welririx.UI.Web.Controls;
using Xunit;

namespace PlanFee.Tests
{
	public class PageTests : HostTest
	{
		[Fact]
		public void SupervisorPageSetsItsOwnTitleWhenInitialised()
		{
			PlanFeeSupervisor page = new PlanFeeSupervisor();
			// OnInit is protected on System.Web.UI.Control, so it is invoked through reflection to
			// run the page's init on an object made without a request.
			typeof(System.Web.UI.Control).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { System.EventArgs.Empty });
			Assert.Equal("Supervisor Approval", page.HeaderTitle);
		}

		[Fact]
		public void TheAdjustFeeDetailPageHasItsMarkupsControlsAndTheTitleFromTheResource()
		{
			Host.OpenPage("PlanAdjustFeeDetail.aspx");

			Assert.Equal("Edit Fee", Host.CurrentView.Title);
			Assert.IsType<HTMLComments>(Host.CurrentView.Controls["ebComments"]);
			// The control found in the markup must be the same object as the page's private field,
			// so code that uses the field works on the rendered control.
			Assert.Same(Host.CurrentView.Controls["ebQtyDecVal"], typeof(PlanAdjustFeeDetail).GetField("ebQtyDecVal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Host.CurrentView.Page));
		}
	}
}
