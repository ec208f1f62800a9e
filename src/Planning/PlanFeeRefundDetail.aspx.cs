using System;
using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Planning
{
    /// <summary>
    /// First page of the Plan Fee refund dialog box
    /// </summary>
    public class PlanFeeRefundDetail : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// These fields are bound by ID to the controls on the page. The applet fills ebFeeAmount
        /// in InitialLoad and puts refund amount messages on ebRefundAmount.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbFeeRefund;
        protected Welririx.UI.Web.Controls.EditBox ebAdjReason;
        protected Welririx.UI.Web.Controls.EditBox ebAuth;
        protected Welririx.UI.Web.Controls.GroupBox gbFeeRefund;
        protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;
        protected Welririx.UI.Web.Controls.EditBox ebFeeAmount;
        protected Welririx.UI.Web.Controls.EditBox ebRefundAmount;
        protected Welririx.UI.Web.Controls.EditBox ebComments;
    
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// Raises the System.Web.UI.Control.Init event.
        /// </summary>
        /// <param name="e">An System.EventArgs object that contains the event data.</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the header title and the Load handler are set
            // before the base initialization.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            HeaderTitle = "Fee Refund";
            Load += new System.EventHandler(this.Page_Load);

        }
    }
}
