using System.Reflection;
using Welririx.CDR.Planning;
using Xunit;

namespace PlanFee.Tests
{
	public class PageTests
	{
		[Fact]
		public void SupervisorPageSetsItsOwnTitleWhenInitialised()
		{
			PlanFeeSupervisor page = new PlanFeeSupervisor();
			typeof(System.Web.UI.Control).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { System.EventArgs.Empty });
			Assert.Equal("Supervisor Approval", page.HeaderTitle);
		}
	}
}
