/*
 * Declares the page's control fields and, during initialization, sets the header title from the
 * "EditFeeTitle" resource string in Welririx.CDR and attaches the Load handler.
 */
using System;

using Welririx.UI.Applets;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.WebFormFunctions;

using Welririx.Core;
using static Welririx.Core.ServerApplication;

using Welririx.User;
using Welririx.User.Preferences;

using Welririx.Licence;
using Welririx.LAMS;
using Welririx.Finance;

namespace Welririx.CDR.Planning
{
	public class PlanAdjustFeeDetailBilling : Welririx.UI.Web.Controls.Page
	{

		// define the controls

		protected GroupBox	gbFeeRefund;
		protected EditBox	ebFeeDescription;


		protected Welririx.UI.Web.Controls.NavigationBar nbAdjustFee;
		protected Welririx.UI.Web.Controls.EditBox ebQtyDecVal;
		protected Welririx.UI.Web.Controls.EditBox ebValueDecVal;
		protected Welririx.UI.Web.Controls.EditBox ebFeeAmount;
		protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo;
		protected Welririx.UI.Web.Controls.HTMLComments ebComments;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		
		protected override void OnInit(EventArgs e)
		{
			// This runs before base.OnInit, so the header title is set and the Load handler
			// attached before the base page's own initialization runs.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			string pageTitle = "";
			Welririx.Core.ServerApplication.Strings.LoadStringFromResourceFile(ref pageTitle, "EditFeeTitle", "Welririx.CDR", new string[0]);
			HeaderTitle = pageTitle;

			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
