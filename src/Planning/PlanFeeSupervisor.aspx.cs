using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// A supervisor grants access to the fee void
	/// </summary>
	public class PlanFeeSupervisor : Welririx.UI.Web.Controls.Page
	{
        /// <summary>
        /// Names must equal the control IDs in the markup for the fields to be filled. ebUserName
        /// and ebPassword reuse the refund supervisor page's names but bind only on this page.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbFeeSupervisor;
		protected Welririx.UI.Web.Controls.EditBox ebUserName;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLSupervisorComments;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
		protected Welririx.UI.Web.Controls.EditBox ebPassword;
		protected Welririx.UI.Web.Controls.Grid gEscrowAccount;
		protected Welririx.UI.Web.Controls.GroupBox gbFeeSupervisor;
		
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
			// The header title is set in InitializeComponent before the base page raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Supervisor Approval";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
