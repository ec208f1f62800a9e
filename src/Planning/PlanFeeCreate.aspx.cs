/*
 * Page that sets its header title to a fixed string and attaches an empty Load handler during
 * initialization. It declares edit boxes, check boxes, group boxes, a comments control and a
 * navigation bar as protected fields. No member here reads or writes them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Resources;
using Welririx.CDR.Core;
using Welririx.CDR.Planning;

namespace Welririx.CDR.Planning
{
	///<summary>
	/// 
	/// Description:	PlanFeeCreate
	/// 
    ///</summary>
	public class PlanFeeCreate : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// This handler is empty, so loading the page or posting it back runs no logic of its own
		/// here.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		///<param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// HeaderTitle is assigned here, before base.OnInit, so it is already set during the
			// base page's initialization.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{	
			base.HeaderTitle = "Planning Application Fee";
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#region Declared variables
		
		/// <summary>
		/// This field is assigned from the markup control with the same ID and stays null when the
		/// markup has none, as do the fields below.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;

		protected Welririx.UI.Web.Controls.EditBox ebQtyDecVal;

		protected Welririx.UI.Web.Controls.EditBox ebValueDecVal;

		protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
	
		protected Welririx.UI.Web.Controls.EditBox ebFeeAmount;
		
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;

		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

		protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
		
		protected Welririx.UI.Web.Controls.CheckBox cbLien;

		protected Welririx.UI.Web.Controls.CheckBox cbWaived;
		
		#endregion
    }
}
