namespace Welririx.CDR
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Base;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Page asking to confirm a fee refund.
	/// </summary>
	public class PlanFeeRefundConfirmMessage : Welririx.UI.Web.Controls.Page
	{
	
		#region Control Declaration

		/// <summary>
		/// ASP.NET fills these fields from markup controls whose ID matches the field name, so
		/// renaming one needs the same change in the .aspx.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.TextButton tbFeeRefundConfirm;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		#endregion

		#region Page Load Method
				
		/// <summary>
		/// Method to load the page and cater for events
		/// </summary>
		/// <param name="sender">Object calling the event</param>
		/// <param name="e">The event value</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
             // The title is set on every request, postbacks included, since Page_Load does not
             // check IsPostBack.
             HeaderTitle = "Confirm Refund";
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before base
			// initialisation continues.
			base.OnInit(e);
		}
		#endregion

		#region HTML Event Handling Methods

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Attach events to the delegation methods
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
