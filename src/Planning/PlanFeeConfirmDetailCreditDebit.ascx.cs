/*
 * Abstract user control that declares edit boxes as protected fields and attaches an empty handler
 * to its Load event when it initializes. None of its members read or set the edit boxes, so their
 * contents are left entirely to the derived markup or to whatever code reaches the fields.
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
    /// Description:	Planning Application: Fee Confirm Payment Detail Credit/Debit Screen Logic
    /// 
    ///</summary>
    public abstract class PlanFeeConfirmDetailCreditDebit : System.Web.UI.UserControl
    {              
        /// <summary>
        /// This handler is empty, so loading the control or posting it back does no work in this
        /// class.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
        }

        ///<param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // The handler is wired first, then base.OnInit raises Init, so the subscription
            // already exists when Load fires.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {   	
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #region Declared variables

        /// <summary>
        /// This field is filled by matching ID from the derived markup and is null when no such
        /// control exists, as are the fields that follow.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebPaymentAmt;

        protected Welririx.UI.Web.Controls.EditBox ebCardType;

        protected Welririx.UI.Web.Controls.EditBox ebCardAuth;

        protected Welririx.UI.Web.Controls.EditBox ebCardBank;

        protected Welririx.UI.Web.Controls.EditBox ebCardName;

        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;

        protected Welririx.UI.Web.Controls.EditBox ebAmtConfirmed;

        protected Welririx.UI.Web.Controls.EditBox ebConfirmAmt;

        protected Welririx.UI.Web.Controls.EditBox ebComments;
        #endregion
    }
}
