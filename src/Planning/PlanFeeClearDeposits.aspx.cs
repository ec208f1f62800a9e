namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// PlanFeeClearDeposits 
	///	
	/// </summary>
	public class PlanFeeClearDeposits : UI.Web.Controls.Page
	{
		#region Controls

		/// <summary>
		/// These fields are filled from markup controls with matching IDs; the applet reads the
		/// grid state under the ID gDepositAccts.
		/// </summary>
		protected UI.Web.Controls.EditBox ebApNumber;
		protected UI.Web.Controls.EditBox ebApplicationType;
		protected UI.Web.Controls.EditBox ebApplTypeDesc;
		protected UI.Web.Controls.GroupBox GroupBox1;
		protected UI.Web.Controls.EditBox ebBudgetNo;
		protected UI.Web.Controls.EditBox ebAdjReason;
		protected UI.Web.Controls.EditBox ebAuth;
		protected UI.Web.Controls.EditBox ebComments;
		protected UI.Web.Controls.GroupBox Groupbox2;
		protected UI.Web.Controls.Grid gDepositAccts;
		protected UI.Web.Controls.NavigationBar NBPlanFeeClearDeposits;

		#endregion


		private void Page_Load(object sender, System.EventArgs e)
		{
		    // The title is also set during init; this load-time value is applied last, so both
		    // must be changed together.
		    HeaderTitle = "Clear Deposit";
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
            HeaderTitle = "Clear Deposit";
            
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
