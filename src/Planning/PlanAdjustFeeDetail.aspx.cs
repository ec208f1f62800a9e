namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// planning Adjust Fee Detail
	/// </summary>
	public class PlanAdjustFeeDetail: UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET fills these fields by matching control IDs in the markup; a field renamed on one
		/// side only stays null.
		/// </summary>
		protected UI.Web.Controls.GroupBox gbFeeRefund;
		protected UI.Web.Controls.EditBox ebFeeDescription;
		protected UI.Web.Controls.NavigationBar nbAdjustFee;
		protected UI.Web.Controls.EditBox ebQtyDecVal;
		protected UI.Web.Controls.EditBox ebValueDecVal;
		protected UI.Web.Controls.EditBox ebFeeAmount;
		protected UI.Web.Controls.EditBox ebDestBudgetNo;
		protected UI.Web.Controls.HTMLComments ebComments;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs first, so the resource title and the Load handler exist before
		/// the base page initializes.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			string strHeaderTitle = string.Empty;
			Welririx.Core.ServerApplication.Strings.LoadStringFromResourceFile(ref strHeaderTitle, "EditFeeTitle", "Welririx.CDR");
			HeaderTitle = strHeaderTitle;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
