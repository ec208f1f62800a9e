using System;
using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Displays a list of fees that can be refunded
    /// </summary>
    public class PlanFeeRefundGrid : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// ASP.NET binds these fields to the controls whose IDs match in the markup. They stay
        /// protected so the generated page class can assign them, and renaming one requires
        /// renaming the control.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgFeeRefund;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
        protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar nbPlanFeeRefund;
        protected Welririx.UI.Web.Controls.Grid gFeeRefundGrid;
    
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
            // The page ID and Load handler are set before base.OnInit raises Init, so Init
            // subscribers already see this ID.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "PlanFeeRefundGrid";
            Load += new System.EventHandler(this.Page_Load);
        }
    }
}
