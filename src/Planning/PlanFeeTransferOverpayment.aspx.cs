using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Page for transferring the fee overpayment of a planning
	/// application to another application.
	/// </summary>
	public class PlanFeeTransferOverpayment : Welririx.UI.Web.Controls.Page
	{
        /// <summary>
        /// Every field here relies on a markup control with the same ID. A mismatch leaves the
        /// field null, and it fails on first use.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbPlanFeeTransfer;
		protected Welririx.UI.Web.Controls.EditBox ebTransferTo;
		protected Welririx.UI.Web.Controls.EditBox ebOverpaymentAmt;
		protected Welririx.UI.Web.Controls.EditBox ebTransferAmt;
		protected Welririx.UI.Web.Controls.EditBox ebAdjReason;
		protected Welririx.UI.Web.Controls.EditBox ebAuth;
		protected Welririx.UI.Web.Controls.EditBox ebComments;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		
		/// <summary>
		/// This is reached only through the subscription in InitializeComponent and does no work on
		/// first load or on postback.
		/// </summary>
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
			// Keep InitializeComponent ahead of base.OnInit so the Load handler is attached before
			// Init fires.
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
