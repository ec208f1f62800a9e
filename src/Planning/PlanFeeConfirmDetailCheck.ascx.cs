/*
 * Abstract user control that declares labels and edit boxes as protected fields and attaches an
 * empty handler to its Load event during initialization. No member here reads or writes any of
 * these controls. The class cannot be created directly, so it only takes effect through a class
 * derived from it, such as the one built from the control's markup.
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
    /// Description:	Planning Application: Fee Confirm Payment Detail Check Screen Logic
    /// 
    ///</summary>
    public abstract class PlanFeeConfirmDetailCheck : System.Web.UI.UserControl
    {        
        /// <summary>
        /// Runs on the first load and on every postback, but it does nothing. It exists only as the
        /// target of the subscription made in InitializeComponent.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {           
        }


        ///<param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // The Load handler is attached before base.OnInit runs, so the subscription is in
            // place long before the Load phase is reached.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// This is the only place the Load event gets a handler. Removing the line below would
        /// leave the Load event unhandled.
        /// </summary>
        private void InitializeComponent()
        {   	
            this.Load += new System.EventHandler(this.Page_Load);
        }
		
		#region Declared variables 
			
		/// <summary>
		/// Like each control field below, ASP.NET assigns this field only when the derived markup
		/// declares a control with the same ID; otherwise it stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label lbCheckBankTitle;
		
		protected Welririx.UI.Web.Controls.Label lbCheckBank;
		
		protected Welririx.UI.Web.Controls.Label lbCheckIDTitle;

		protected Welririx.UI.Web.Controls.Label lbCheckID;

		protected Welririx.UI.Web.Controls.Label lbCheckNameTitle;

		protected Welririx.UI.Web.Controls.Label lbCheckName;

		protected Welririx.UI.Web.Controls.Label lbCheckNumberTitle;

		protected Welririx.UI.Web.Controls.Label lbCheckNumber;

		protected Welririx.UI.Web.Controls.Label lbCheckAmtTitle;

		protected Welririx.UI.Web.Controls.Label lbCheckAmt;

		protected Welririx.UI.Web.Controls.Label lbAmtConfirmedTitle;

		protected Welririx.UI.Web.Controls.EditBox ebCheckBank;

		protected Welririx.UI.Web.Controls.EditBox ebCheckID;

		protected Welririx.UI.Web.Controls.EditBox ebCheckName;

		protected Welririx.UI.Web.Controls.EditBox ebCheckNumber;

		protected Welririx.UI.Web.Controls.EditBox ebComments;

		protected Welririx.UI.Web.Controls.EditBox ebPaymentAmt;

		protected Welririx.UI.Web.Controls.EditBox ebAmtConfirmed;

		protected Welririx.UI.Web.Controls.EditBox ebConfirmAmt;

		protected Welririx.UI.Web.Controls.Label lbAmtConfirmed;
		
		#endregion
    }
}
