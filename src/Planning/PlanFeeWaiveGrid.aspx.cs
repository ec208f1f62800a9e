namespace Welririx.CDR.Planning
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.Security;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class PlanFeeWaiveGrid : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field is filled from the markup control with the same ID, so field names must match
		/// the .aspx IDs.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanFeeWaive;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebTotalSelectedFees;
		protected Welririx.UI.Web.Controls.Grid gFeeWaiveGrid;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Load handler is wired before base.OnInit runs. Without InitializeComponent,
			// Page_Load is never subscribed.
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
