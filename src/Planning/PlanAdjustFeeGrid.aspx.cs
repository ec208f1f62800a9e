namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// planning Adjust Fee Grid
	/// </summary>
	public class PlanAdjustFeeGrid:UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field is filled by ASP.NET from the markup control with the same ID; renaming one
		/// side alone leaves the field null.
		/// </summary>
		protected UI.Web.Controls.EditBox ebApNumber;
		protected UI.Web.Controls.EditBox ebApplicationType;
		protected UI.Web.Controls.EditBox ebApplTypeDesc;
		protected UI.Web.Controls.Grid gAdjustFeeGrid;
		protected UI.Web.Controls.NavigationBar nbPlanAdjustFee;
		protected UI.Web.Controls.GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The Load handler is attached before base.OnInit runs.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
