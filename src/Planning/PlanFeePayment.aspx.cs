/*
 * Code-behind for the fee payment page, holding the controls its markup declares: applicant, fee,
 * at-cost fee and payment grids, plus boxes for totals, owed amount, over-payments, balance and
 * deposit balance. At init it only wires an empty Load handler and, unlike the grid pages, sets no
 * header title.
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

	public class PlanFeePayment : Welririx.UI.Web.Controls.Page
	{
		protected NavigationBar NavigationBar1;
		protected EditBox ebTotalSelectedFees;
		protected EditBox ebOverPayments;
		protected EditBox ebAmountOwed;
		protected EditBox ebTotalPayments;
		protected EditBox ebBalance;
		protected Grid gFeePayments;
		protected EditBox ebApNumber;
		protected EditBox ebApplicationType;
		protected EditBox ebApplTypeDesc;
		protected GroupBox Groupbox2;
		protected Grid gApplicants;
		protected Grid gFeePayGrid;
		protected Grid gAtCostFees;
		protected EditBox ebTotalAtCostSelected;
		protected EditBox ebDepositBalance;
		protected GroupBox Groupbox3;
		protected GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// Wiring happens before base.OnInit, so the handler is attached by the time the base
			// page raises Load.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new EventHandler(this.Page_Load);
		}
	}
}
