using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// PlanFeeReverseApplet provides the traverse for the Application
	/// manager tree in the Fee Reversal Wizard process.
	///
	///      Stage 1: Display the details of the application and IN ARREARS fee
	///      payments - PlanFeeReverseGrid.aspx
	///
	/// 	Stage 2: Display the details of the selected fee payment - PlanFeeReverseDetail.aspx
	/// 
	/// 	Stage 3: Enter a reason and perform the fee reversal
	/// </summary>
	public class PlanFeeReverseApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// These are the IDs of the components in CompList and of the state values. Handlers look
		/// them up by these IDs, so each name must stay consistent across methods.
		/// </summary>
		const string m_Plan				= "PlanningApplication";
		const string m_FeeTransaction	= "FeeTransaction";
		const string m_PageNav			= "PageNav";
		const string m_PaymentKey		= "PaymentKey";
		const string m_Payment			= "Payment";
		
		public PlanFeeReverseApplet()
		{
		}
        
		/// <summary>
		/// Using the Retrieve state method as a restore from paused walk in
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		/// <summary>
		/// Using Save state method for savng for paused walk-in
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Using CleanUpstate method to remove the session variables
		/// that we no longer need.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			//Clean up session variables
			this.ClearStateValue(m_PageNav);
			// The payment key is only meaningful for one pass through the wizard, so it is dropped
			// along with the navigation stack.
			this.ClearStateValue(m_PaymentKey);
		}

		/// <summary>
		/// SetDefault values method.
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				//Initialize the navigation stack
				Stack PageNav = new Stack();
				if (PageNav != null)
				{
					// The navigation stack starts empty on every fresh start. InitView pushes the
					// first page after opening it.
					this.SaveStateValue(m_PageNav, PageNav);
				}

				result = base.SetDefaultValues();
				
				if (CompList != null)
				{
					// CompList is cleared after base.SetDefaultValues, so the components added
					// below are the only ones this applet works with.
					CompList.Clear();
				}

				//New PlanningApplication component
				CompList.Add(NewComponent("Welririx.CDR.Planning.PlanningApplication", Context.CurrentUser), m_Plan);

				//New Fee Transaction component 
				if (CompList.GetByID(m_FeeTransaction) == null)
				{
					// Without the CDR Billing license, this transaction is used as the reverse
					// journal in OnFeePaymentReverse.
					IFeeTransaction transaction = (IFeeTransaction)ServerApplication.NewComponent("Welririx.CDR.FeeTransaction", null, CurrentUser);

					if (transaction != null)
					{
						CompList.Add(transaction, m_FeeTransaction);
					}
				}

				//New Payment object
				if (CompList.GetByID(m_Payment) == null)
				{	
					// With the CDR Billing license, this payment is loaded in
					// GetSelectedFeePayment and reversed in OnFeePaymentReverse.
					Welririx.Billing.IPayment PaymentComp = ServerApplication.NewComponent("Welririx.Billing.Payment", null, CurrentUser)
						as Welririx.Billing.IPayment;

					if (PaymentComp != null)
					{
						CompList.Add(PaymentComp, m_Payment);
					}
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// GetMainBusObjPageCollection returns Business Object page mapping
		/// to various BOExplorer node. 
		/// </summary>
		/// <param name="BusObjColl"></param>
		/// <returns></returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("PlanFeeReverseGrid.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Plan));
			BusObjColl.Add(new BusObjPageItem("PlanFeeReverseDetail.aspx",
				"Welririx.CDR.Planning.PlanningApplication", m_FeeTransaction));
			return Result.Success;
		}

		/// <summary>
		/// InitialLoad method loads the fee payments
		/// if we are on the 1st stage of the fee reverse wizard.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;	
			result += base.InitialLoad();
		
			if (result.IsSuccess)
			{
				String sCurrentPage = GetCurrentPage();

				// This is an exact name match on the top of the stack. The Billing grid page,
				// PlanFeeReverseGridBilling.aspx, does not match, so no payments are loaded here
				// under that license.
				if (sCurrentPage.CompareTo("PlanFeeReverseGrid.aspx") == 0)
				{
					result = LoadFeePayments();
				}
			}

			return result;
		}

		/// <summary>
		/// InitView method initializes the view and opens the PlanFeeReverseGrid.aspx page
		/// </summary>
		/// <param name="objKey"></param>
		/// <returns></returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				int PlanningApplicationKey	= (int) objKey;
				IPlanningApplication Plan   = (IPlanningApplication)CompList.GetByID(m_Plan);
				Plan.PlanningApplicationKey = PlanningApplicationKey;
				result = Plan.LoadByKey();
				if (result.IsSuccess)
				{
					if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
					{
						// The page name pushed must be the same page that was opened, because
						// OnFeeReversePrevious navigates by the names on the stack.
						result = OpenWindow (PagePath + "/PlanFeeReverseGridBilling.aspx", 800, 636);
						AddCurrentPage("PlanFeeReverseGridBilling.aspx");
					}
					else
					{
						result = OpenWindow(PagePath + "/PlanFeeReverseGrid.aspx", 800, 636);
						AddCurrentPage("PlanFeeReverseGrid.aspx");
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// AddCurrentPage method adds a page to the navigation stack
		/// </summary>
		/// <param name="sCurrentPageUrl"></param>
		private void AddCurrentPage (string sCurrentPageUrl)
		{
			Stack PageNavigation = (Stack)GetStateValue(m_PageNav);
			// If the stack is missing from state, the page is not recorded, and Previous cannot
			// return to it.
			if (PageNavigation != null)
			{
				PageNavigation.Push(sCurrentPageUrl);
			}
		}

		/// <summary>
		/// GetPreviousPage method returns the previous page from the navigation stack
		/// </summary>
		/// <returns></returns>
		private string GetPreviousPage ()
		{
			string sPageUrl = "";
			Stack PageNavigation = (Stack)GetStateValue(m_PageNav);

			if (PageNavigation != null)
			{
				// Pop removes the current page and Peek returns the one beneath, which stays on
				// top. For example, [Grid, Detail] becomes [Grid] and "Grid" is returned. With
				// only one entry, Peek throws InvalidOperationException on the now empty stack.
				PageNavigation.Pop();
				sPageUrl = (string) PageNavigation.Peek();
			}
			
			return sPageUrl;
		}

		/// <summary>
		/// GetCurrentPage method returns the current page from the navigation stack
		/// </summary>
		/// <returns></returns>
		private string GetCurrentPage ()
		{
			string sPageUrl = "";
			Stack PageNavigation = (Stack)GetStateValue(m_PageNav);

			if (PageNavigation != null)
			{
				// Peek throws InvalidOperationException on an empty stack, so a page must have
				// been pushed before this is called.
				sPageUrl = (string) PageNavigation.Peek();
			}
			
			return sPageUrl;
		}

		/// <summary>
		/// OnFeeReverseClose method clears all of the components
		/// </summary>
		/// <returns></returns>
		public Result OnFeeReverseClose() 
		{
			CompList.Clear();
			return CloseView(true);
		}

		/// <summary>
		/// OnFeeReversePrevious method traverses back the application to the previous step.
		/// If we are on the last step, it will traverse back to select another fee payment
		/// to reverse.
		/// </summary>
		public void OnFeeReversePrevious() 
		{
			String sCurrentPage = "";
			String sPageUrl = "";

			sCurrentPage = GetPreviousPage();
			// An empty name, meaning no stack in state, leaves the view where it is.
			if (sCurrentPage.Length > 0)
			{
				sPageUrl = PagePath + "/" + sCurrentPage;
				
				//Traverse to the previous step or page
				SetViewPage(sPageUrl);
			}
		}

		/// <summary>
		/// OnFeeReverseGridNext method gets the selected payment and
		/// then traverses one step further to the fee reverse wizard process.
		/// </summary>
		/// <returns></returns>
		public Result OnFeeReverseGridNext() 
		{
			Result result = Result.Success;
			
			result = GetSelectedFeePayment();

			// Only NoDataFound, which means no row was selected, stops the step. Other result
			// codes still move on to the detail page.
			if (result.Code != Result.NoDataFound.Code)
			{
				if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{		
					//Traverse to the next step or page
					SetViewPage(PagePath + "/PlanFeeReverseDetailBilling.aspx");
					AddCurrentPage("PlanFeeReverseDetailBilling.aspx");
				}
				else
				{
					//Traverse to the next step or page
					SetViewPage(PagePath + "/PlanFeeReverseDetail.aspx");
					AddCurrentPage("PlanFeeReverseDetail.aspx");	
				}
			}
			return result;
		}

		/// <summary>
		/// OnFeePaymentReverse method reverses the selected fee payment
		/// and closes the view when it succeeds.
		/// </summary>
		/// <returns></returns>
		public Result OnFeePaymentReverse() 
		{
			Result result = Result.Success;

			if (ValidatePageControls())
			{
				IPlanningApplication Plan = (IPlanningApplication) CompList.GetByID(m_Plan);

				if (!CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					IFeeTransaction reverseJournal = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
					IFeePayment Payment			   = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, CurrentUser);

					if ( (Plan != null) && (reverseJournal != null) && (Payment != null) )
					{
						// The unboxing cast throws if no key was ever saved. A value of 1 is the
						// "no selection" marker, so only keys above 1 are reversed.
						Payment.PaymentKey = (int) GetStateValue(m_PaymentKey);
						if (Payment.PaymentKey > 1)
						{
							result = Plan.ReversePayment(Payment, reverseJournal);
						}
					}
				}
				else
				{
					Welririx.Billing.IPayment pymt = (Welririx.Billing.IPayment) CompList.GetByID(m_Payment);
					// This uses the payment loaded by key in GetSelectedFeePayment.
					result += Plan.ReversePaymentBilling(pymt);
				}

				if (result.IsSuccess)
				{				
					// The view closes only after a successful reversal. The close result is added
					// to the reversal result.
					result += this.OnFeeReverseClose();
				}
			}
			return result;
		}

		/// <summary>
		/// GetSelectedFeePayment method reads the selected value from the page Grid control 
		/// and saves it in the session.
		/// </summary>
		/// <returns></returns>
		private Result GetSelectedFeePayment() 
		{
			Result result = Result.Success;
			
			string GridName = "gFeeReverseGrid";

			if (GridName != null)
			{
				GridState FeeReverse = GetControlValue(GridName) as GridState;
				
				if ( FeeReverse != null)
				{
					if (FeeReverse.SelectedRows.Count > 0)
					{
						// Only SelectedKey is used, so with several rows selected only one payment
						// is taken.
						int Key = (int)FeeReverse.SelectedKey;
						this.SaveStateValue(m_PaymentKey, Key);
						if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
						{
							//Load Payment object
							Welririx.Billing.IPayment pymt = (Welririx.Billing.IPayment) CompList.GetByID(m_Payment);
							if(pymt != null)
							{
								pymt.PaymentKey = Key;
								result += pymt.LoadByKey();
							}
						}
					}
					else
					{		
						OpenMessageBox(@"There is no selected payment");

						//Key for null value
						this.SaveStateValue(m_PaymentKey, 1);
						result = Result.NoDataFound;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// LoadFeePaymentData method fills in grid data with in arrears fee payment details
		/// </summary>
		/// <param name="dsFeePaymentData"></param>
		/// <returns></returns>
		private Result LoadFeePaymentData(Welririx.Core.Data.Paging.DataSetPager dsFeePaymentData)
		{
			Result result = Result.Success;

			// get the grid state
			string GridName = "gFeeReverseGrid";
			if (GridName != null)
			{
				// This is a direct cast, so a stored value of another type throws here. A null
				// value falls through to the Grid control, for when no grid state exists yet.
				GridState FeeReverse = (GridState)GetControlValue(GridName);

				//CHECK: Do we have any tables in the data set so we can add to the grid?
				if (dsFeePaymentData.Tables.Count > 0)
				{	
					// Only the first table of the data set is shown.
					Welririx.Core.Data.Paging.DataTablePager dtFeePaymentData = dsFeePaymentData.Tables[0];

					if (FeeReverse != null)
					{
						FeeReverse.AddData(dtFeePaymentData);
					}
					else if (FeeReverse == null)
					{
						Grid FeeReverseGrid = (Grid)this.FindControl(GridName);

						//CHECK: Did we get a grid control?
						if (FeeReverseGrid != null)
						{
							FeeReverseGrid.AddData(dtFeePaymentData);
						}
					}
				}					
			}
			return result;
		}

		/// <summary>
		/// LoadFeePayments method gets in arrears fee payment information and posts in on the grid control
		/// </summary>
		/// <returns></returns>
		private Result LoadFeePayments()
		{
			Result result = Result.Success;
			Welririx.Core.Data.Paging.DataSetPager dsFeePaymentData;

			IPlanningApplication Plan = (IPlanningApplication) CompList.GetByID(m_Plan);

			// A key of 1 or less means no application is loaded, so the grid is left empty.
			if ( (Plan != null) && (Plan.Application.ApplicationKey > 1) )
			{
				result = Plan.Application.GetPaidFeePayments( out dsFeePaymentData, CDRProductFamily.Planning );
				if (result.IsSuccess)
				{
					result = LoadFeePaymentData(dsFeePaymentData);
				}
			}

			return result;
		}
	}
}
