using System;
using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Planning
{
    /// <summary>
    /// First page of the Fee Refund Wizard - Overpayment which determines which Applicant is receiving the fee refund
    /// </summary>
    public class PlanFeeRefundOverpaymentApplicant : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// ASP.NET fills these fields from the controls with the same ID in the page markup, so a
        /// field name must match its control ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbPlanRefundOverpayment;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
        protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        // Navigation bar of the building fee refund
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgRefundOverpayment;
        protected Welririx.UI.Web.Controls.Grid gApplicants;
    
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
            // InitializeComponent runs before base.OnInit, so Page_Load is subscribed before any
            // later lifecycle event is raised.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Load += new System.EventHandler(this.Page_Load);
        }
    }
}
