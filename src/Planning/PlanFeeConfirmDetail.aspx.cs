namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// planning fee confirm detail
	/// </summary>
	public class PlanFeeConfirmDetail:UI.Web.Controls.Page
	{
		/// <summary>
		/// Fields are filled from markup controls with the same ID; a field whose control is
		/// missing stays null.
		/// </summary>
		protected UI.Web.Controls.NavigationBar nbFeePaymentConfirm;
		protected UI.Web.Controls.GroupBox gbPayment;
		protected UI.Web.Controls.EditBox ebPaymentMethod;
		protected UI.Web.Controls.EditBox ebPaymentRecdDate;
		protected UI.Web.Controls.UserControlContainer uccFeePaymentSwap;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The header title and Load handler are set before base.OnInit runs.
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
			HeaderTitle = "Payment Confirm";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
