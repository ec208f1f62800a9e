/*
 * Abstract user control that declares title and value labels as protected fields and hooks an
 * empty Load handler during initialization. No member writes text into the labels. The class
 * cannot be created directly, so it only takes effect through a class derived from it.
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
	/// Description:	Fee payment confirm screen for new fee payment method
	/// 
    ///</summary>
	public abstract class PlanConfirmReceiptCreditDebit : System.Web.UI.UserControl
	{
		/// <summary>
		/// This handler does nothing on either the first load or a postback.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		///<param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// Attaching the handler before calling base.OnInit means it is subscribed before the
			// control reaches the Load phase.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{   	
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#region Declared variables
		
		/// <summary>
		/// This label, like every field in this region, is set by ASP.NET only when the derived
		/// markup declares a control with a matching ID; otherwise it is null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label lbCheckAmtTitle;

		protected Welririx.UI.Web.Controls.Label lbCheckAmt;

		protected Welririx.UI.Web.Controls.Label lbAmtConfirmedTitle;

		protected Welririx.UI.Web.Controls.Label lbCardTypeTitle;

		protected Welririx.UI.Web.Controls.Label lbCardType;

		protected Welririx.UI.Web.Controls.Label lbCardAuthTitle;

		protected Welririx.UI.Web.Controls.Label lbCardAuth;

		protected Welririx.UI.Web.Controls.Label lbCardBankTitle;

		protected Welririx.UI.Web.Controls.Label lbCardBank;

		protected Welririx.UI.Web.Controls.Label lbCardNameTitle;

		protected Welririx.UI.Web.Controls.Label lbCardName;

		protected Welririx.UI.Web.Controls.Label lbExpireTitle;

		protected Welririx.UI.Web.Controls.Label lbExpire;

		protected Welririx.UI.Web.Controls.Label lbAmtConfirmed;
		
		#endregion
    }
}
