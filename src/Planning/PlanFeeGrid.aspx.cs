/*
 * Code-behind for a fee-payment fees page: it holds the controls its markup declares, including an
 * unpaid-amount grid column, and at init sets the header title and wires an empty load handler.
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

	public class PlanFeePayGrid : Welririx.UI.Web.Controls.Page
	{
		protected EditBox ebApNumber;
		protected GroupBox GroupBox1;
		protected NavigationBar NavigationBar1;
		protected EditBox ebApplicationType;
		protected Grid gFeePayGrid;
		protected GridColumn gcUnpaidAmt;
		protected EditBox ebApplTypeDesc;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// The title and handler are set before base initialization.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Pay Fee - Fees";
			this.Load += new EventHandler(this.Page_Load);
		}
	}
}
