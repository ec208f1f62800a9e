/*
 * Page that sets a fixed header title and attaches an empty Load handler during initialization. It
 * also declares a container, a group box, a grid, labels and a navigation bar as protected fields.
 * The title is assigned before base.OnInit runs, so it is already set when the base page's own
 * initialization executes. No member here fills the grid or the labels.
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
	/// Description:	Planning Application: Fee Payment Confirm Receipt page script 
	/// 
    ///</summary>
	public class PlanFeeConfirmReceipt : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// This handler is empty, so neither the first request nor a postback loads any data in
		/// this class.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		///<param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// This must come before base.OnInit so that HeaderTitle is set before the base page's
			// initialization runs.
			InitializeComponent();

			base.OnInit(e);
		}
		
		/// <summary>
		/// The title is a string literal rather than a resource lookup, so it reads the same for
		/// every request.
		/// </summary>
		private void InitializeComponent()
		{	
			base.HeaderTitle = "Payment Receipt";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#region Declared variables
		
		/// <summary>
		/// This field is assigned from the markup control with the same ID and stays null if there
		/// is none, so any code that uses it has to allow for that.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccFeePaymentSwap;

		protected Welririx.UI.Web.Controls.GroupBox gbPayment;

		/// <summary>
		/// Only the grid is declared here; nothing in this class gives it a data source or binds
		/// it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFeesPaid;

		protected Welririx.UI.Web.Controls.Label lbCustomer;

		protected Welririx.UI.Web.Controls.Label lbCustomerTitle;

		protected Welririx.UI.Web.Controls.Label lbAPTitle;

		protected Welririx.UI.Web.Controls.Label lbAPNo;

		protected Welririx.UI.Web.Controls.Label lbAPTypeTitle;

		protected Welririx.UI.Web.Controls.Label lbAPType;

		protected Welririx.UI.Web.Controls.Label lbAPTypeDesc;

		protected Welririx.UI.Web.Controls.Label lbPaymentNoTitle;

		protected Welririx.UI.Web.Controls.Label lbPaymentNo;

		protected Welririx.UI.Web.Controls.Label lbPaymentDateTitle;

		protected Welririx.UI.Web.Controls.Label lbPaymentDate;

		protected Welririx.UI.Web.Controls.Label lbPaymentMethodTitle;

		protected Welririx.UI.Web.Controls.Label lbPaymentMethod;

		protected Welririx.UI.Web.Controls.Label lbAddrTitle;

		protected Welririx.UI.Web.Controls.Label lbAddr;

		protected Welririx.UI.Web.Controls.NavigationBar nbPlanFeeConfirmReceipt;
		
		#endregion
    }
}
