namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// planning fee payment confirm detail cash
	/// </summary>
	public abstract class PlanFeeConfirmDetailCash : System.Web.UI.UserControl
	{
		/// <summary>
		/// Abstract because ASP.NET compiles the .ascx markup into a derived class; these fields
		/// are set from controls with matching IDs.
		/// </summary>
		protected UI.Web.Controls.EditBox ebCashAmt;
		protected UI.Web.Controls.EditBox ebAmtConfirmed;
		protected UI.Web.Controls.EditBox ebConfirmAmt;
		protected UI.Web.Controls.EditBox ebComments;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
