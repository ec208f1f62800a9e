/*
 * Code-behind for a fee-payment applicants page: it holds the controls its markup declares and, at
 * init, sets the header title and wires an empty load handler.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Common;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	public class PlanFeePayApplicantGrid : Welririx.UI.Web.Controls.Page
	{
		protected NavigationBar NavigationBar1;
		protected EditBox ebApNumber;
		protected EditBox ebApplicationType;
		protected EditBox ebApplTypeDesc;
		protected Grid gApplicants;
		protected GridColumn gcPlanApplicantKey;
		protected GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// The title and Load handler are set before the base initialization runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Pay Fee - Applicants";
			this.Load += new EventHandler(this.Page_Load);
		}
	}
}
