/*
 * Runs a fee-payment screen for a planning application. It loads unpaid regular and at-cost fees
 * into grids, lets the user pick fees and an applicant, collects payments in an in-memory list,
 * and applies them to the application inside one transaction. Nearly every branch depends on the
 * billing server license: without it payments are IFeePayment objects with
 * ApplicationPaymentMethod values, and with it they are Billing IPayment objects with method
 * strings such as "CASH" and "ESCROW". Fields survive postbacks only through RetrieveStateSettings
 * and SaveStateSettings, while keys, balances and a page-navigation stack live directly in named
 * state values. The page name on top of that stack decides what InitialLoad prepares, and detail
 * windows close through CloseModalView, naming the handler that should run next.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Welririx.Core;
using Welririx.Resources;
using Welririx.CDR;
using Welririx.Billing;

using Welririx.Core.AccessControl;
using Welririx.Core.ConfigurationNew.Derived.CDR;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew;
using Welririx.Core.Data;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.CDR.Planning;

using Welririx.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Relies on the base class for state storage, the shared component list CompList, message
	/// boxes and modal window handling; the component IDs and state keys below are the contract
	/// between this class and the pages it opens.
	/// </summary>
	public class PlanFeePayApplet : CDRFeePayAppletBase
	{
		#region Constants

		/// <summary>
		/// Column IDs in the gApplicants grid, passed to ShowHideRespAccountHolderGridColumn
		/// together with the application type so the right column is shown for that type.
		/// </summary>
		const string IsPrimaryApplicantGridColumnId = "gcPrimaryApplicant";
		const string RespAccountHolderGridColumnId = "gcRespAccountHolder";
			
		/// <summary>
		/// IDs under which shared components sit in CompList. The m_FEEPAYMENT slot holds an
		/// IFeePayment without the billing license and a Billing IPayment with it, so every reader
		/// must cast according to the same license check.
		/// </summary>
		const string m_APPLAN = "PlanningApplication";
		const string m_APPL = "Applicant";
		const string m_FEE = "Fee";
		const string m_FEEPAYMENT = "FeePayment";
		/// <summary>
		/// State key for a Stack of page names; its top is treated as the current page by
		/// GetCurrentPage and so steers InitialLoad.
		/// </summary>
		const string m_PAGENAV = "PageNav";
		
		const string m_TotalFees = "TotalFees";
		/// <summary>
		/// Holds the last payment key handed out; OnPaymentSave gives a new payment the stored
		/// value plus one, and LoadSourceBudgetPaymentGrid also advances it.
		/// </summary>
		const string m_PaymentKey = "PaymentKey";
		const string m_ApplicantKey = "ApplicantKey";
		/// <summary>
		/// The _old keys remember the applicant and contact selected before the latest change, so
		/// OnApplicantChangeClosed can restore them when the user declines to drop escrow payments.
		/// </summary>
		const string m_ApplicantKey_old = "ApplicantKey_old";
		const string m_ContactKey = "ContactKey";
		const string m_ContactKey_old = "ContactKey_old";
		/// <summary>
		/// Escrow values read from the selected row of the escrow grid by GetSelectedEscrowAccount.
		/// They are stored as strings on success, and reset to 1 (account) or 0 (balances) when the
		/// selection is rejected or cleaned up.
		/// </summary>
		const string m_EscrowAccountID = "EscrowAccountID";
		const string m_EscrowMinimumBalance = "EscrowMinimumBalance";
		const string m_EscrowAvailableBalance = "EscrowAvailableBalance";
		const string m_EscrowCurrentBalance = "EScrowCurrentBalance";
		
		/// <summary>
		/// m_EscrowAccountCollection and m_SupervisorApproval are CompList IDs, while the following
		/// keys store the field-backed lists and the source budget hashtable in state.
		/// </summary>
		const string m_EscrowAccountCollection = "EscrowAccountCollection";
		const string m_SupervisorApproval = "SupervisorApproval";
		const string m_AllPayments = "AllPayments";
		const string m_SrcBudgetFees = "SrcBudgetFees";
		const string m_AllSrcBudgetFees = "AllSrcBudgetFees";
		const string m_AllSelectedFees = "AllSelectedFees";
		const string m_SrcBgtNo = "SourceBugetPayments";

		/// <summary>
		/// m_Action holds "AddPayment" or "EditPayment" for the detail page; m_BalanceAmt is
		/// written by SetTotalFields; m_DiscountCheck becomes true once any selected fee has a
		/// negative balance.
		/// </summary>
		const string m_Action = "Action";
		const string m_BalanceAmt = "BalanceAmt";
		const string m_DiscountCheck = "DiscountCheck";

		const string m_TotalAtCostFees = "TotalAtCostFees";
		const string m_AllAtCostFees = "AllAtCostFees";
		#endregion

		#region Private members

		/// <summary>
		/// Payments entered but not yet saved, keyed by the PaymentKey string. Several methods read
		/// the list back through GetStateValue(m_AllPayments) instead of this field, so changes
		/// here are saved to state before those readers run.
		/// </summary>
		ComponentList m_AllPaymentList = null;
		ComponentList m_SrcBudgetFeesList = null;
		ComponentList m_AllSrcBudgetFeesList = null;
		/// <summary>
		/// Regular fees currently selected in gFeePayGrid, keyed by ApplicationFeeKey; rebuilt from
		/// scratch on each selection change.
		/// </summary>
		ComponentList m_AllSelectedFeesList = null;
		/// <summary>
		/// Sum of the balances of the selected regular fees, recomputed by FillFeeInfoFromGridRow
		/// during each selection pass.
		/// </summary>
		decimal m_TotalSelectedFees = 0.0M;
		/// <summary>
		/// Maps a source budget number to the summed amount of its fees; filled by
		/// AddSourceBudgetNumberPaymentToList.
		/// </summary>
		Hashtable m_SrcBgtNoHashTable = null;
		/// <summary>
		/// Sum and list of the selected at-cost fees, rebuilt by GetSelectedAtCostFees and paid
		/// separately from the regular fees.
		/// </summary>
		decimal m_TotalSelectedAtCostFees = 0.0M;
		ComponentList m_AllAtCostFeesList = null;
		#endregion

		#region Public Constructor
		public PlanFeePayApplet()
		{
		}
		#endregion

		#region Overridden methods

		/// <summary>
		/// The decimal unboxing casts need the values to have been saved as decimal by
		/// SaveStateSettings; a missing or differently typed value throws here, so state must have
		/// been seeded before the first postback.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			var results = base.RetrieveStateSettings();
			
			m_TotalSelectedFees = (decimal) GetStateValue(m_TotalFees);
			m_SrcBgtNoHashTable = (Hashtable) GetStateValue(m_SrcBgtNo);
			m_AllPaymentList = (ComponentList) GetStateValue(m_AllPayments);
			m_SrcBudgetFeesList = (ComponentList) GetStateValue(m_SrcBudgetFees);
			m_AllSrcBudgetFeesList = (ComponentList) GetStateValue(m_AllSrcBudgetFees);
			m_AllSelectedFeesList = (ComponentList) GetStateValue(m_AllSelectedFees);
			m_TotalSelectedAtCostFees = (decimal) GetStateValue(m_TotalAtCostFees);
			m_AllAtCostFeesList = (ComponentList) GetStateValue(m_AllAtCostFees);

			return results;
		}

		/// <summary>
		/// Writes every field back under its key after the base state; the final flag is only
		/// forwarded to the base.
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

			this.SaveStateValue(m_TotalFees, m_TotalSelectedFees);
			this.SaveStateValue(m_SrcBgtNo, m_SrcBgtNoHashTable);
			this.SaveStateValue(m_AllPayments, m_AllPaymentList);
			this.SaveStateValue(m_SrcBudgetFees, m_SrcBudgetFeesList);
			this.SaveStateValue(m_AllSrcBudgetFees, m_AllSrcBudgetFeesList);
			this.SaveStateValue(m_AllSelectedFees, m_AllSelectedFeesList);
			this.SaveStateValue(m_TotalAtCostFees, m_TotalSelectedAtCostFees);
			this.SaveStateValue(m_AllAtCostFees,m_AllAtCostFeesList);
		}

		/// <summary>
		/// Clears the state keys this class writes, both those backed by fields and those kept only
		/// in state (navigation stack, keys, action, balances and escrow values), so a reopened
		/// screen starts clean.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			this.ClearStateValue(m_PAGENAV);
			this.ClearStateValue(m_TotalFees);
			this.ClearStateValue(m_SrcBgtNo);
			this.ClearStateValue(m_AllPayments);
			this.ClearStateValue(m_PaymentKey);
			this.ClearStateValue(m_ApplicantKey);
			this.ClearStateValue(m_SrcBudgetFees);
			this.ClearStateValue(m_AllSrcBudgetFees);
			this.ClearStateValue(m_AllSelectedFees);

			this.ClearStateValue(m_Action);
			this.ClearStateValue(m_BalanceAmt);
			this.ClearStateValue(m_DiscountCheck);
			this.ClearStateValue(m_EscrowAccountID);
			this.ClearStateValue(m_EscrowAvailableBalance);
			this.ClearStateValue(m_EscrowMinimumBalance);
			this.ClearStateValue(m_EscrowCurrentBalance);

			this.ClearStateValue(m_ContactKey);
			this.ClearStateValue(m_ContactKey_old);
			this.ClearStateValue(m_ApplicantKey_old);
			this.ClearStateValue(m_TotalAtCostFees);
			this.ClearStateValue(m_AllAtCostFees);
		}

		/// <summary>
		/// Seeds the state values first, then lets the base set its defaults, then rebuilds
		/// CompList from empty with the components the pages bind to. The value 1 is the "nothing
		/// selected" marker that OngApplicantsSelect, OnFeePaymentAddRow and GetSelectedApplicant
		/// test for. An exception opens the error box and returns whatever result had been reached.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result results = Result.Success;

			try
			{
				// Starts the navigation stack empty; InitView pushes the first page onto it.
				Stack stkPageNav = new Stack();
				if (stkPageNav != null)
				{
					SaveStateValue(m_PAGENAV, stkPageNav);
				}

				m_SrcBgtNoHashTable = new Hashtable();

				SaveStateValue(m_DiscountCheck, false);
				
				m_AllPaymentList = new ComponentList(this.CurrentUser);

				// Seeding with 1 means the first new payment gets key 2, the next 3, and so on,
				// because OnPaymentSave adds one to the stored value.
				SaveStateValue(m_PaymentKey, 1);

				// Both the current and _old applicant and contact keys start at the marker 1, so
				// the first real selection is not treated as a change of applicant.
				SaveStateValue(m_ContactKey_old,  1);
				SaveStateValue(m_ContactKey,  1);
				SaveStateValue(m_ApplicantKey_old,  1);
				SaveStateValue(m_ApplicantKey,  1);
				
				// CompList is cleared after the base defaults run, so the GetByID null checks
				// below always see an empty list and create fresh components.
				results = base.SetDefaultValues();
				if (base.CompList != null)
				{
					base.CompList.Clear();
				}

				// Add Planning Application
				base.CompList.Add(this.NewComponent("Welririx.CDR.Planning.PlanningApplication", this.Context.CurrentUser), m_APPLAN);
				
				// Add Applicant
				if (base.CompList.GetByID(m_APPL) == null)
				{
					IApplicant objApplicant = (Welririx.CDR.Planning.IApplicant) ServerApplication.NewComponent("Welririx.CDR.Planning.Applicant", null, this.CurrentUser);
					
					if (objApplicant != null)
						base.CompList.Add(objApplicant, m_APPL);
				}

				// Add Escrow Account
				if (base.CompList.GetByID(m_EscrowAccountCollection) == null)
				{
					IEscrowAccountCollection objEscrowAccountCollection = (Welririx.Resources.IEscrowAccountCollection) ServerApplication.NewComponent("Welririx.Resources.EscrowAccountCollection", null, this.CurrentUser);
					
					if (objEscrowAccountCollection != null)
						base.CompList.Add(objEscrowAccountCollection, m_EscrowAccountCollection);
				}
				
				// Add Fee
				if (base.CompList.GetByID(m_FEE) == null)
				{
					IFee objFee = (Welririx.CDR.IFee) ServerApplication.NewComponent("Welririx.CDR.Fee", null, this.CurrentUser);
					
					if (objFee != null)
						base.CompList.Add(objFee, m_FEE);
				}

				// Add FeePayment
				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
				{
					if (base.CompList.GetByID(m_FEEPAYMENT) == null)
					{
						IFeePayment objFeePayment = (Welririx.CDR.IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
					
						if (objFeePayment != null)
							base.CompList.Add(objFeePayment, m_FEEPAYMENT);
					}
				}
				else
				{
					// With the billing license the m_FEEPAYMENT slot holds a Billing IPayment,
					// which is what the billing branches elsewhere cast it to.
					IPayment objPayment = (Welririx.Billing.IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);

					if (objPayment != null) 
						base.CompList.Add(objPayment, m_FEEPAYMENT);
				}

				// Add Supervisor Approval
				if (base.CompList.GetByID(m_SupervisorApproval) == null)
				{
					ISupervisorApproval objSupervisorApproval = (Welririx.CDR.Planning.ISupervisorApproval) ServerApplication.NewComponent("Welririx.CDR.Planning.SupervisorApproval", null, this.CurrentUser);
					
					if (objSupervisorApproval != null)
						base.CompList.Add(objSupervisorApproval,m_SupervisorApproval);
				}					
				
				// These lists are created empty here, and the later Count and Clear calls on them
				// depend on SetDefaultValues having run first.
				m_AllSelectedFeesList = new ComponentList(base.CurrentUser);
				
				m_AllSrcBudgetFeesList = new ComponentList(base.CurrentUser);
				m_SrcBudgetFeesList = new ComponentList(base.CurrentUser);

				m_AllAtCostFeesList = new ComponentList(base.CurrentUser);
			}
			catch (Exception e)
			{
				base.OpenErrorBox(e);
			}
			return results;
		}

		/// <summary>
		/// Binds each page to the business object type and the CompList ID its controls read; both
		/// payment pages edit the same m_FEEPAYMENT component.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("PlanFeePayConfirmMessage.aspx", "Welririx.CDR.Planning.PlanningApplication", m_FEE));
			BusObjColl.Add(new BusObjPageItem("PlanFeePayment.aspx", "Welririx.CDR.Planning.PlanningApplication", m_FEEPAYMENT));
			BusObjColl.Add(new BusObjPageItem("PlanFeePaymentDetail.aspx", "Welririx.CDR.Planning.PlanningApplication", m_FEEPAYMENT));
			
			return Result.Success;
		}

		/// <summary>
		/// Branches on the page name at the top of the navigation stack. On the main page it loads
		/// fees, stores the responsible account holder, shows the matching grid column, fills the
		/// payment grid for the active license and refreshes totals. On a detail page opened with
		/// "AddPayment" it prefills the amount with the remaining balance and the date with now.
		/// For example, fees of 300 and payments of 100 leave a balance of 200, which becomes the
		/// new payment's amount.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result results = Result.Success;
			results += base.InitialLoad();
			
			if (results.IsSuccess) 
			{
				string sCurrentPage =  GetCurrentPage();
				if (sCurrentPage.CompareTo("PlanFeePayment.aspx") == 0)
				{
					results = LoadFees();
					if (results.IsSuccess)
					{
						ICommonApplication commonApplication = base.CompList.GetById<ICommonApplication>(m_APPLAN);
						Grid gApplicant = (Grid) FindControl("gApplicants");
						if (commonApplication != null)
						{
							ICommonApplicant RespAccountHolder;
							results = SelectAndGetResponsibleAccountHolder(commonApplication, gApplicant, out RespAccountHolder);
							if (results.IsSuccess)
							{
								if (RespAccountHolder != null)
								{
									// These state keys drive the escrow lookup in
									// OnFeePaymentAddRow and the applicant passed to
									// SaveRegularPayments.
									SaveStateValue(m_ApplicantKey, (RespAccountHolder as Welririx.CDR.Planning.IApplicant).ApplicantKey);
									SaveStateValue(m_ContactKey, (RespAccountHolder as Welririx.CDR.Planning.IApplicant).Contact.ContactKey);
								}
								results = ShowHideRespAccountHolderGridColumn(gApplicant, commonApplication.CommonApplicationType, IsPrimaryApplicantGridColumnId, RespAccountHolderGridColumnId);
							}
						}
					}
					
					// Only the billing grid gets the hidden account key and account number columns
					// added by AddAccountGridColumns.
					if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
					{
						LoadPaymentGrid();
					}
					else
					{
						LoadBillingPaymentGrid();
						AddAccountGridColumns();
					}

					// Runs even when LoadFees or the applicant step failed, so the total fields
					// are always filled on the main page.
					SetTotalFields();
				}
				else
				{
					if (sCurrentPage.CompareTo("PlanFeePaymentDetail.aspx") == 0)
					{
						IFeePayment objFeePayment = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
						if (objFeePayment != null)
						{
							string sAction = (string) GetStateValue(m_Action);
							// With "EditPayment" the editor keeps the values GetFeePayment copied
							// into it, so no prefill happens.
							if (sAction.CompareTo("AddPayment") == 0)
							{
								decimal dmAmt = 0.0M;
								dmAmt = (decimal) GetStateValue(m_BalanceAmt);
								// A zero or negative balance, meaning fees are already covered or
								// overpaid, leaves the amount the user will enter untouched.
								if (dmAmt > 0)
									objFeePayment.PaymentAmount = (decimal) GetStateValue(m_BalanceAmt);
								DateTime dtPaymentDate = objFeePayment.PaymentDateTime;
								// Year 1 is the default DateTime, which this class treats as an
								// unset date.
								if (dtPaymentDate.Year <= 1)
									objFeePayment.PaymentDateTime = ServerApplication.GetDateNow();
							}
							// Swaps in the detail control for the prefilled or copied payment
							// method.
							OnPaymentMethodSelect();
						}
					}
					else if (sCurrentPage.CompareTo("PlanFeePaymentDetailBilling.aspx") == 0)
					{
						IPayment objPayment = (Welririx.Billing.IPayment) base.CompList.GetByID(m_FEEPAYMENT);
						if (objPayment != null)
						{
							string sAction = (string) GetStateValue(m_Action);
							if (sAction.CompareTo("AddPayment") == 0)
							{
								decimal dmAmt = 0.0M;
								dmAmt = (decimal) GetStateValue(m_BalanceAmt);
								if (dmAmt > 0)
									objPayment.Amount = (decimal) GetStateValue(m_BalanceAmt);
								if (objPayment.ReceivedDateTime.Year <= 1)
									objPayment.ReceivedDateTime = ServerApplication.GetDateNow();
							}
							OnPaymentMethodSelectBilling();
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Adds two always-hidden columns to each fee grid: an integer account key bound to
		/// Fee.AccountKey and an upper-case account number that links to the account viewer. The
		/// link column names the key column in ZoomColumn, so each grid's key column must be added
		/// under that ID.
		/// </summary>
		private void AddAccountGridColumns()
		{
			Grid gPaymentGrid = (Grid) FindControl("gFeePayGrid");
			if (gPaymentGrid != null)
			{
				GridColumn gcFeeAccountKey = new GridColumn("gcFeeAccountKey","Account Key", "Fee.AccountKey");
				gcFeeAccountKey.ID = "gcFeeAccountKey"; 
				gcFeeAccountKey.DataType = DataType.Int; 
				gcFeeAccountKey.Format = EditBox.TextFormats.NoFormatting; 
				gcFeeAccountKey.HideAlways = true;
				gPaymentGrid.Columns.Add(gcFeeAccountKey);

				GridColumn gcACFeeAccountNumber = new GridColumn("gcACFeeAccountNumber","Account #", "Account.Number");
				gcACFeeAccountNumber.Format = EditBox.TextFormats.Uppercase; 
				gcACFeeAccountNumber.DataType = DataType.RelationLink;
				gcACFeeAccountNumber.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
				gcACFeeAccountNumber.ZoomColumn = "gcFeeAccountKey";	
				gcACFeeAccountNumber.HideAlways = true;
				gPaymentGrid.Columns.Add(gcACFeeAccountNumber);
			}

			Grid gAtCostFees = (Grid) FindControl("gAtCostFees");
			if (gAtCostFees != null)
			{
				GridColumn gcACFeeAccountKey = new GridColumn("gcACFeeAccountKey","Account Key", "Fee.AccountKey");
				gcACFeeAccountKey.DataType = DataType.Int; 
				gcACFeeAccountKey.Format = EditBox.TextFormats.NoFormatting; 
				gcACFeeAccountKey.HideAlways = true;
				gAtCostFees.Columns.Add(gcACFeeAccountKey);

				GridColumn gcACFeeAccountNumber = new GridColumn("gcACFeeAccountNumber","Account #", "Account.Number");
				gcACFeeAccountNumber.Format = EditBox.TextFormats.Uppercase; 
				gcACFeeAccountNumber.DataType = DataType.RelationLink;
				gcACFeeAccountNumber.Zoom = "Welririx.Billing.AccountInformationViewerApplet";
				gcACFeeAccountNumber.ZoomColumn = "gcACFeeAccountKey";	
				gcACFeeAccountNumber.HideAlways = true;
				gAtCostFees.Columns.Add(gcACFeeAccountNumber);
			}
		}

		/// <summary>
		/// objKey must be a boxed int application key. After the application loads, the main window
		/// opens at 950 by 650 and its page name is pushed, so GetCurrentPage returns it when
		/// InitialLoad runs.
		/// </summary>
		public override Result InitView(object objKey)
		{
			Result results = Result.Success;
			
			try
			{
				int nAppKey = (int) objKey;
				IPlanningApplication objPlanApp = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
				objPlanApp.PlanningApplicationKey = nAppKey;
	
				// Load Planning Application
				results = objPlanApp.LoadByKey();
				if (results.IsSuccess)
				{
					results = OpenWindow(base.PagePath + "/PlanFeePayment.aspx", 950, 650);
					AddCurrentPage("PlanFeePayment.aspx");
				}
			}
			catch(Exception e)
			{
				base.OpenErrorBox(e);
			}
			
			return results;
		}

		/// <summary>
		/// Record navigation from one page to another
		/// </summary>
		/// <param name="sCurrentPageUrl"> string</param>
		private void AddCurrentPage(string sCurrentPageUrl)
		{
			// When no stack is in state the page is simply not recorded.
			Stack stkPageNav = (Stack) GetStateValue(m_PAGENAV);
			if (stkPageNav != null)
				stkPageNav.Push(sCurrentPageUrl);
		}

		/// <summary>
		/// Get previous page url and pop the stack
		/// </summary>
		/// <returns> string</returns>
		private string GetPreviousPage()
		{
			// Pops the current page and returns the one below it, so the stack needs at least two
			// entries; Stack.Pop or Peek throws InvalidOperationException on an empty stack. For
			// example, [PlanFeePayment, PlanFeePaymentDetail] yields PlanFeePayment and leaves one
			// entry.
			string sPreviousUrl = "";
			Stack stkPageNav = (Stack) GetStateValue(m_PAGENAV);
			
			if (stkPageNav != null)
			{
				stkPageNav.Pop();
				sPreviousUrl = (string) stkPageNav.Peek();
			}
			return sPreviousUrl;
		}
		/// <summary>
		/// Get current page url
		/// </summary>
		/// <returns> string</returns>
		private string GetCurrentPage()
		{
			// Returns an empty string only when no stack exists; an existing but empty stack makes
			// Peek throw.
			string sCurrentUrl = "";
			Stack stkPageNav = (Stack) GetStateValue(m_PAGENAV);
			
			if (stkPageNav != null)
			{
				sCurrentUrl = (string) stkPageNav.Peek();
			}
			return sCurrentUrl;
		}

		/// <summary>
		/// CompList is cleared before closing so no unsaved payment or fee component stays behind.
		/// </summary>
		public Result OnFeePayClose ()
		{
			base.CompList.Clear();

			return this.CloseView(true, "Close");
		}

		/// <summary>
		/// Rebuilds the selected-fee list before recomputing totals, because SetTotalFields reads
		/// m_TotalSelectedFees and m_AllSelectedFeesList.
		/// </summary>
		public Result OnFeeSelect()
		{
			Result results = Result.Success;
			GetSelectedFees ();
			SetTotalFields ();
			return results;
		}

		/// <summary>
		/// Detects a real change of applicant. GetSelectedApplicant moves the previous key into
		/// _old only when the key changes. If _old still holds the marker 1, the current key is
		/// copied into it, so the first pick never counts as a change. Example: picking applicant
		/// 25 first leaves both at 25, while then picking 30 gives old 25 and current 30, which
		/// triggers the escrow check below.
		/// </summary>
		public Result OngApplicantsSelect()
		{
			Result results = Result.Success;
			results += GetSelectedApplicant();

			if (results.IsNoDataFound == false)
			{
				if ((int) GetStateValue(m_ApplicantKey_old) == 1)
				{
					SaveStateValue(m_ContactKey_old, GetStateValue(m_ContactKey));
					SaveStateValue(m_ApplicantKey_old, GetStateValue(m_ApplicantKey));
				}
			}

			// Only a change of applicant matters, and only if some pending payment is an escrow
			// payment; that payment belongs to the previous applicant's escrow account.
			if (results.IsNoDataFound == false && (int) GetStateValue(m_ApplicantKey) != (int) GetStateValue(m_ApplicantKey_old))
			{
				ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
				if (paymentList != null && paymentList.Count > 0)
				{
					if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
					{
						foreach (DictionaryEntry item in paymentList)
						{
							IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
							if (objFeePayment != null)
							{
								objFeePayment = (IFeePayment) item.Value;
								if (objFeePayment != null && objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
								{
									// One prompt is enough, so the loop stops at the first escrow
									// payment; the answer is handled in OnApplicantChangeClosed.
									this.OpenMessageBox("Applicant has changed.All escrow payment related to previous applicant will be delete", CmdShowMessageBox.MessageBoxType.YesNo, new Welririx.UI.Web.Events.EventDelegate(this.OnApplicantChangeClosed), CmdShowMessageBox.MessageBoxButton.BtnNo);
									break;
								}
							}
						}
					}
					else
					{
						foreach (DictionaryEntry item in paymentList)
						{
							IPayment objPayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
							if (objPayment != null)
							{
								objPayment = (IPayment) item.Value;
								// The billing method string is compared in upper case, so "Escrow"
								// and "ESCROW" both match.
								if (objPayment != null && objPayment.Method.ToUpper() == "ESCROW")
								{
									this.OpenMessageBox("Applicant has changed.All escrow payment related to previous applicant will be delete", CmdShowMessageBox.MessageBoxType.YesNo, new Welririx.UI.Web.Events.EventDelegate(this.OnApplicantChangeClosed), CmdShowMessageBox.MessageBoxButton.BtnNo);
									break;
								}
							}
						}
					}
				}

			}
			return results;
		}

		/// <summary>
		/// args[0] is the name of the button pressed. Yes removes every pending escrow payment. Any
		/// other button restores the previous applicant and contact from the _old keys and
		/// reselects that applicant's row in gApplicants, undoing the new selection.
		/// </summary>
		public Result OnApplicantChangeClosed(params object[] args)
		{
			Result results = Result.Success;
			string sResult="";

			if (args != null && args.Length > 0)
			{
				sResult=args[0].ToString();
				if (sResult == CmdShowMessageBox.MessageBoxButton.BtnYes.ToString())
				{
					results += DeleteEscrowAccount();
				}
				else
				{
					SaveStateValue(m_ContactKey,GetStateValue(m_ContactKey_old));
					SaveStateValue(m_ApplicantKey,GetStateValue(m_ApplicantKey_old));
                    // Remove the extra selection
					string sDCTName = "gApplicants";
					if (sDCTName != null)
					{
						GridState gsGridState = GetControlValue(sDCTName) as GridState;
						if (gsGridState != null)
						{
							results+= gsGridState.SelectRowByKey((int) GetStateValue(m_ApplicantKey), true);
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Prepares the payment editor for a new payment. The application key must be above 1 and
		/// the payment list must exist. A fresh component replaces whatever is in m_FEEPAYMENT, so
		/// the detail page starts blank. The method defaults to escrow when the selected
		/// applicant's contact holds at least one escrow account, and to cash otherwise. The action
		/// is marked "AddPayment", the modal detail window opens at 600 by 406, and its page is
		/// pushed.
		/// </summary>
		public Result OnFeePaymentAddRow()
		{
			Result results = Result.Success;

			IPlanningApplication objPlanningApplication = (IPlanningApplication) this.CompList.GetByID(m_APPLAN);

			if (m_AllPaymentList != null && objPlanningApplication != null)
			{
				if (objPlanningApplication.PlanningApplicationKey > 1)
				{
					int nApplicantKey = (int) GetStateValue(m_ApplicantKey);

					// Both collections stay empty unless a real applicant (key not 1) loads. The
					// condition limits escrow accounts to those whose AccountHolder equals the
					// applicant's contact key.
					DBOperativeCollection objEscrowAccountCol = new DBOperativeCollection();
					DBOperativeCollection objEscrowAccountConditions = new DBOperativeCollection();
					if (nApplicantKey != 1) 
					{
						IApplicant objApplicant = ServerApplication.NewComponent("Welririx.CDR.Planning.Applicant", null, this.CurrentUser) as IApplicant;
						if (objApplicant != null) 
						{
							objApplicant.ApplicantKey = nApplicantKey;
							results += objApplicant.LoadByKey();
							if (results.IsSuccess) 
							{
								objEscrowAccountCol.Add(new IDOperativeByCommonID("Resources","EscrowAccount"));
								objEscrowAccountConditions.Add(new IDOperativeByCommonID("Resources","EscrowAccount.AccountHolder", ComparisonOperator.Equal, objApplicant.Contact.ContactKey));
							}
						}
					}

					if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
					{
						Welririx.CDR.IFeePayment objFeePayment = (Welririx.CDR.IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
						if (objFeePayment != null)
						{
							// The old editor is removed before the new one is added under the same
							// ID, so exactly one payment component occupies the slot.
							base.CompList.Remove(objFeePayment, m_FEEPAYMENT);
						
							objFeePayment = (Welririx.CDR.IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
							if (objFeePayment != null)
							{
								base.CompList.Add(objFeePayment, m_FEEPAYMENT);
								// Find the Escrow Account before setting Payment Method
								// if not found, set to be default (Cash).
								if (nApplicantKey != 1) 
								{
									IEscrowAccountCollection objEscrowAccountCollection= (IEscrowAccountCollection) base.CompList.GetByID(m_EscrowAccountCollection);
									if (objEscrowAccountCollection != null)
									{
										// A failed or empty load falls through to the cash default
										// below.
										results = objEscrowAccountCollection.Load(objEscrowAccountCol, objEscrowAccountConditions);
										if (results.IsSuccess && objEscrowAccountCollection.Count > 0)
										{
											// found an escrow account
											objFeePayment.PaymentMethod = ApplicationPaymentMethod.PPaymentEscrow;
											// Without billing the payment is tied to the
											// application key; the billing branch instead stores
											// the application's account as the payment account.
											objFeePayment.Application.ApplicationKey = objPlanningApplication.Application.ApplicationKey;
											this.SaveStateValue(m_Action, "AddPayment");
											results = base.OpenModalWindow(base.PagePath + "/PlanFeePaymentDetail.aspx", 600, 406, "Create Fee Payment");
											AddCurrentPage("PlanFeePaymentDetail.aspx");
											// Returning here keeps the cash default below from
											// overwriting the escrow choice.
											return results;
										}
									}
								}
								// Did not find an escrow account, then set payment method to cash
								objFeePayment.PaymentMethod = ApplicationPaymentMethod.PPaymentCash;
								objFeePayment.Application.ApplicationKey = objPlanningApplication.Application.ApplicationKey;
								this.SaveStateValue(m_Action, "AddPayment");
								results = base.OpenModalWindow(base.PagePath + "/PlanFeePaymentDetail.aspx", 600, 406, "Create Fee Payment");
								AddCurrentPage("PlanFeePaymentDetail.aspx");
							}
						}
					}
					else
					{
						Welririx.Billing.IPayment objPayment = (Welririx.Billing.IPayment) base.CompList.GetByID(m_FEEPAYMENT);
						if (objPayment != null)
						{
							base.CompList.Remove(objPayment, m_FEEPAYMENT);
						
							objPayment = (Welririx.Billing.IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
							if (objPayment != null)
							{
								base.CompList.Add(objPayment, m_FEEPAYMENT);
								// Find the Escrow Account before setting Payment Method
								// if not found, set to be default (Cash).
								if (nApplicantKey != 1) 
								{
									IEscrowAccountCollection objEscrowAccountCollection= (IEscrowAccountCollection) base.CompList.GetByID(m_EscrowAccountCollection);
									if (objEscrowAccountCollection != null)
									{
										results = objEscrowAccountCollection.Load(objEscrowAccountCol, objEscrowAccountConditions);
										if (results.IsSuccess && objEscrowAccountCollection.Count > 0)
										{
											// found an escrow account
											objPayment.Method = "ESCROW";
											objPayment.Account.AccountKey = objPlanningApplication.Application.Account;
											this.SaveStateValue(m_Action, "AddPayment");
											results = base.OpenModalWindow(base.PagePath + "/PlanFeePaymentDetailBilling.aspx", 600, 406, "Create Fee Payment");
											AddCurrentPage("PlanFeePaymentDetailBilling.aspx");
											return results;
										}
									}
								}
								// Did not find an escrow account, then set payment method to cash
								objPayment.Method = "CASH";
								objPayment.Account.AccountKey = objPlanningApplication.Application.Account;
								this.SaveStateValue(m_Action, "AddPayment");
								results = base.OpenModalWindow(base.PagePath + "/PlanFeePaymentDetailBilling.aspx", 600, 406, "Create Fee Payment");
								AddCurrentPage("PlanFeePaymentDetailBilling.aspx");
							}
						}
					}
				}
			}
          return results;
		}
		
		/// <summary>
		/// key is the grid row key, a boxed int payment key. The listed payment is copied into the
		/// editor, and "EditPayment" makes InitialLoad skip the prefill and OnPaymentSave skip the
		/// duplicate-escrow check. The detail window opens at 600 by 396 for the active license.
		/// </summary>
		public Result OnFeePaymentChangeRow(object key)
		{
			Result results = Result.Success;
			
			try
			{
				GetFeePayment((int)key);
				this.SaveStateValue(m_Action,"EditPayment");

				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
				{
					string sNameOfPage = "/PlanFeePaymentDetail.aspx";
					base.OpenModalWindow(base.PagePath + sNameOfPage, 600, 396, "Edit Fee Payment");
					AddCurrentPage("PlanFeePaymentDetail.aspx");
				}
				else
				{
					string sNameOfPage = "/PlanFeePaymentDetailBilling.aspx";
					base.OpenModalWindow(base.PagePath + sNameOfPage, 600, 396, "Edit Fee Payment");
					AddCurrentPage("PlanFeePaymentDetailBilling.aspx");
				}
			}
			catch(Exception e)
			{
				base.OpenErrorBox(e);
			}
			return results;
		}

		/// <summary>
		/// Handles only the first deleted key of the gFeePayments grid, and keys of 0 or below are
		/// ignored.
		/// </summary>
		public void OnFeePaymentDeleteRow()
		{
			GridState gsGridState = (GridState) GetControlValue("gFeePayments");
			if (gsGridState != null)
			{
				if (gsGridState.DeletedKeys != null)
				{
					int nPaymentKey = 0;
					nPaymentKey = (int) gsGridState.DeletedKeys[0];
					if (nPaymentKey > 0)
						DeleteFeePayment(nPaymentKey);
				}
			}
		}
		
		/// <summary>
		/// Shows the detail control for the editor's payment method in the uccFeePaymentSwap
		/// placeholder. Credit and debit share one control, and a method with no branch leaves the
		/// current view in place.
		/// </summary>
		public void OnPaymentMethodSelect()
		{
			IFeePayment objFeePayment = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
			IPlanningApplication objApp = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);

			if (objFeePayment != null)
			{
				if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCash)
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCash.ascx");
					base.PerformToWindow = true;
				}
				else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCredit ||
						 objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentDebit)
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCreditDebit.ascx");
					base.PerformToWindow = true;
				}
				else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCheck)
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCheck.ascx");
					base.PerformToWindow = true;
				}

				else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailEscrow.ascx");
					base.PerformToWindow = true;
				}
				else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentMisc)
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailMisc.ascx");
					base.PerformToWindow = true;
				}
			}
		}

		/// <summary>
		/// Billing counterpart that compares upper-cased method strings; "MISCELLANEOUS" selects
		/// the misc control.
		/// </summary>
		public void OnPaymentMethodSelectBilling()
		{
			IPayment objPayment = (IPayment) base.CompList.GetByID(m_FEEPAYMENT);
			
			if (objPayment != null)
			{
				if (objPayment.Method.ToUpper() == "CASH")
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCashBilling.ascx");
					base.PerformToWindow = true;
				}
				else if (objPayment.Method.ToUpper() == "CREDIT" ||
						 objPayment.Method.ToUpper() == "DEBIT")
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCreditDebitBilling.ascx");
					base.PerformToWindow = true;
				}
				else if (objPayment.Method.ToUpper() == "CHECK")
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailCheckBilling.ascx");
					base.PerformToWindow = true;
				}

				else if (objPayment.Method.ToUpper() == "ESCROW")
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailEscrowBilling.ascx");
					base.PerformToWindow = true;
				}
				else if (objPayment.Method.ToUpper() == "MISCELLANEOUS")
				{
					SwapView("uccFeePaymentSwap", base.PagePath + "/PlanFeePaymentDetailMiscBilling.ascx");
					base.PerformToWindow = true;
				}
			}
		}

		/// <summary>
		/// Validates the editor's payment, then either adds a copy to m_AllPaymentList or updates
		/// the existing entry. The new key is the stored key plus one when the payment has none. If
		/// that key differs from the editor's, the payment is new and is added. If it is the same,
		/// as for an edited payment that kept its key, UpdateFeePayment replaces the entry.
		/// Example: stored key 1 and editor key 0 give key 2, which is added and stored; editing
		/// payment 2 later keeps key 2 and updates it. The grid and totals are refreshed
		/// afterwards.
		/// </summary>
		public Result OnPaymentSave()
		{
			Result results = Result.Success;

			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
			{
				IFeePayment objFeePayment = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
				IFeePayment objFeePaymentToAdd= (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
				{
					if (objFeePayment != null && m_AllPaymentList != null && objFeePaymentToAdd != null)
					{
						if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
						{
							if (results.IsSuccess == true && results.IsNoDataFound == false)
							{
								// The current balance is stored as a string by
								// GetSelectedEscrowAccount or as the int 0 by cleanup, so it is
								// converted through ToString and decimal.Parse. A payment of 200
								// against a balance of 150 is rejected here.
								if (objFeePayment.PaymentAmount > decimal.Parse(GetStateValue(m_EscrowCurrentBalance).ToString()))
								{
									base.OpenMessageBox("Payment is over the escrow current balance.");
									return results;
								}
								ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
								// Only new payments are checked, so an edited escrow payment may
								// keep its own account. Any pending payment already using the
								// selected account number blocks the add.
								if (GetStateValue(m_Action).ToString() != "EditPayment" && paymentList !=null && paymentList.Count > 0)
								{
									foreach (DictionaryEntry item in paymentList)
									{
										IFeePayment f = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
										if (f != null)
										{
											f = (IFeePayment) item.Value;
											if (f != null && f.EscrowAccount.AccountNumber == (string) GetStateValue(m_EscrowAccountID))
											{
												base.OpenMessageBox("Escrow account already used for payment.");
												return results;
											}
										}
									}
								}
								// The escrow account is reloaded by number and attached only if
								// that load succeeds.
								IEscrowAccount objEscrowAccount = (IEscrowAccount) ServerApplication.NewComponent("Welririx.Resources.EscrowAccount", null, this.CurrentUser);
								if (objEscrowAccount != null)
								{
									objEscrowAccount.AccountNumber = GetStateValue(m_EscrowAccountID).ToString();
									results += objEscrowAccount.LoadByID();
								}
								if (results.IsSuccess)
									objFeePayment.EscrowAccount = objEscrowAccount;
							}
							else
							{
								return results;
							}
						}
		
						// Clean up data that no longer applies when the payment method has changed.
						CleanupPaymentData();
						
						bool bCardExpired = false;
						// A date in year 1 counts as unset, so only a card with a real past or
						// current expiry date is rejected, and only for credit or debit.
						if (objFeePayment.CardExpirationDate <= DateTime.Now && objFeePayment.CardExpirationDate.Year > 1)
						{
							if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCredit || objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentDebit)
							{
								string sMsg = NullDefault.StringDefault;
								results += ServerApplication.Strings.LoadLocalString(ref sMsg, this, "CardExpired");
								base.OpenMessageBox(sMsg);
								bCardExpired = true;
							}
						}

						if (bCardExpired == false)
						{
							// The list entry is a separate object from the editor, which is
							// cleared after a successful add so the next payment starts empty.
							objFeePaymentToAdd.CopyFrom(objFeePayment);
							objFeePaymentToAdd.TakenBy = base.CurrentUser.Employee;
							if (objFeePaymentToAdd.PaymentKey < 1)
								objFeePaymentToAdd.PaymentKey = (int) GetStateValue(m_PaymentKey) + 1;

							if ( objFeePaymentToAdd.PaymentKey != objFeePayment.PaymentKey)
							{
								// A key already present in the list is reported as a duplicate,
								// and nothing is added.
								if (m_AllPaymentList.GetByID(objFeePaymentToAdd.PaymentKey.ToString()) == null)
								{
									int nRow = m_AllPaymentList.Add(objFeePaymentToAdd, objFeePaymentToAdd.PaymentKey.ToString());
									if (nRow > 0)
									{
										objFeePayment.Clear();
										SaveStateValue(m_PaymentKey, objFeePaymentToAdd.PaymentKey);
									}

								}
								else
								{
									string sErrMsg = objFeePaymentToAdd.PaymentMethod + " payment already exists";
									base.OpenMessageBox(sErrMsg);
								}
							}
							else
							{
								UpdateFeePayment(objFeePaymentToAdd.PaymentKey);
							}
						}
					}
				}
				// The grid reloads after an add, an update or an expired-card rejection; the early
				// returns above leave it unchanged.
				LoadPaymentGrid();
			}
			else
			{
				// Mirrors the branch above for Billing IPayment, using Amount, ReceivedDateTime
				// and ReceivedBy in place of the fee-payment properties.
				Welririx.Billing.IPayment objPayment= (IPayment) base.CompList.GetByID(m_FEEPAYMENT);
				Welririx.Billing.IPayment objPaymentToAdd = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
				{
					if (objPayment != null && m_AllPaymentList != null && objPaymentToAdd != null)
					{
						if (objPayment.Method.ToUpper() == "ESCROW")
						{
							if (results.IsSuccess == true && results.IsNoDataFound == false)
							{
								if (objPayment.Amount > decimal.Parse(GetStateValue(m_EscrowCurrentBalance).ToString()))
								{
									base.OpenMessageBox("Payment is over the escrow current balance.");
									return results;
								}
								ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
								if (GetStateValue(m_Action).ToString() != "EditPayment" && paymentList !=null && paymentList.Count > 0)
								{
									foreach (DictionaryEntry item in paymentList)
									{
										IPayment f = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
										if (f != null)
										{
											f = (IPayment) item.Value;
											if (f != null && f.EscrowAccount.AccountNumber == (string) GetStateValue(m_EscrowAccountID))
											{
												base.OpenMessageBox("Escrow account already used for payment.");
												return results;
											}
										}
									}
								}
								IEscrowAccount objEscrowAccount = (IEscrowAccount) ServerApplication.NewComponent("Welririx.Resources.EscrowAccount", null, this.CurrentUser);
								if (objEscrowAccount != null)
								{
									objEscrowAccount.AccountNumber = GetStateValue(m_EscrowAccountID).ToString();
									results += objEscrowAccount.LoadByID();
								}
								if (results.IsSuccess)
									objPayment.EscrowAccount = objEscrowAccount;
							}
							else
							{
								return results;
							}
						}
		
						// Clean up data that no longer applies when the payment method has changed.
						CleanupPaymentData();
						
						bool bCardExpired = false;
						if (objPayment.CardExpirationDate <= DateTime.Now)
						{
							if (objPayment.CardExpirationDate.Year > 1)
							{
								if (objPayment.Method.ToUpper() == "CREDIT" || objPayment.Method.ToUpper() == "DEBIT")					
								{
									string sMsg = NullDefault.StringDefault;
									results += ServerApplication.Strings.LoadLocalString(ref sMsg, this, "CardExpired");
									base.OpenMessageBox(sMsg);
									bCardExpired = true;
								}
							}
						}

						if (bCardExpired == false)
						{
							objPaymentToAdd.CopyFrom(objPayment);
							objPaymentToAdd.ReceivedBy = base.CurrentUser.Employee;
							// In this branch a key of 1 also counts as unassigned, so such a
							// payment receives the stored key plus one.
							if (objPaymentToAdd.PaymentKey <= 1)
								objPaymentToAdd.PaymentKey = (int) GetStateValue(m_PaymentKey) + 1;

							if ( objPaymentToAdd.PaymentKey != objPayment.PaymentKey)
							{
								if (m_AllPaymentList.GetByID(objPaymentToAdd.PaymentKey.ToString()) == null)
								{
									int nRow = m_AllPaymentList.Add(objPaymentToAdd, objPaymentToAdd.PaymentKey.ToString());
									if (nRow > 0)
									{
										objPayment.Clear();
										SaveStateValue(m_PaymentKey, objPaymentToAdd.PaymentKey);
									}

								}
								else
								{
									string sErrMsg = objPaymentToAdd.Method + " payment already exists";
									base.OpenMessageBox(sErrMsg);
								}
							}
							else
							{
								UpdateFeePayment(objPaymentToAdd.PaymentKey);
							}
						}
					}
				}
				LoadBillingPaymentGrid();
			}
			// Recomputes the balance from the changed list; m_BalanceAmt feeds the next prefill
			// and the confirmation checks.
			SetTotalFields();
			return results;
		}
			
		/// <summary>
		/// Verifies a supervisor on the approval page. The user name must be non-empty and not a
		/// single space, the user must load, be a supervisor employee, hold the escrow override
		/// access right and give the right password. Each failure puts a validation message on the
		/// matching control and keeps the window open. A failed user load returns its result
		/// without a message. On success the modal closes and OnFeePaymentSave runs next.
		/// </summary>
		public Result OnApproval()
		{
			Result results = Result.Success;
			bool isSvsrOk = true;
			
			if (base.ValidatePageControls())
			{
				ISupervisorApproval objSupervisorApproval = (ISupervisorApproval) base.CompList.GetByID(m_SupervisorApproval);
				if (objSupervisorApproval != null)
				{
					if (objSupervisorApproval.Supervisor.UserName.Length > 0 && objSupervisorApproval.Supervisor.UserName.CompareTo(" ") != 0)
					{
						results = objSupervisorApproval.Supervisor.Load();
						if (results.IsSuccess)
						{
							if (objSupervisorApproval.Supervisor.Employee.IsSupervisor == false)
							{
								base.SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
								isSvsrOk = false;
							}
							else  // This is a supervisor
							{
								bool bHaveEscrowOverridePermission = objSupervisorApproval.Supervisor.HaveAccRight("CDR/Planning/Supervisor Approval/Fee Escrow NSF Override");
								if (bHaveEscrowOverridePermission == false)
								{
									base.SetValidationMessage("ebUserName","This supervisor does not have access right.");
									isSvsrOk = false;
								}
								else
								{
									string sPassword = base.GetControlValue<string>("ebPassword");
									bool isPassRight = true;
									results += objSupervisorApproval.Supervisor.ComparePassword(sPassword, ref isPassRight);
									if (results.IsSuccess && isPassRight == false)
									{
										base.SetValidationMessage("ebPassword", "Invalid Password" );
										isSvsrOk = false;
									}
								}
							}
						}
					}
					else
					{
						base.SetValidationMessage("ebUserName", "A supervisor user name is required");
						isSvsrOk = false;
					}
					if (results.IsSuccess)
					{
						if (isSvsrOk)
						{
							results = base.CloseModalView("OnFeePaymentSave");
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Checks the escrow grid selection first. NoDataFound keeps the detail window open, and
		/// any other result closes it with OnPaymentSave as the follow-up. When the page has no
		/// escrow grid value the result stays Success and the window closes.
		/// </summary>
		public Result OnFeePaymentDetailSave()
		{
			Result results = Result.Success;

			results += GetSelectedEscrowAccount ();
			if (!results.IsNoDataFound)
			{
				results += base.CloseModalView("OnPaymentSave");
			}

			return results;
		}

		/// <summary>
		/// Closes without saving; OnFeePaymentClose then records the main page again.
		/// </summary>
		public Result OnFeePaymentDetailClose()
		{
			return base.CloseModalView("OnFeePaymentClose");
		}

		/// <summary>
		/// Pushes the main page instead of popping, so the top of the stack names the main page for
		/// the next InitialLoad.
		/// </summary>
		public void OnFeePaymentClose()
		{
			AddCurrentPage("PlanFeePayment.aspx");
		}

		/// <summary>
		/// Blanks the fields that do not belong to the editor's current method before the payment
		/// is stored. The escrow case also resets the three escrow balance state values to 0. The
		/// billing switch matches only the upper-case method strings, and a method of "None" is
		/// skipped.
		/// </summary>
		private void CleanupPaymentData()
		{
			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
			{
				IFeePayment objFeePayment = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
				if (objFeePayment != null && objFeePayment.PaymentMethod != ApplicationPaymentMethod.None)
				{
					// Year 1 is the cleared date, the same value the expiry and prefill checks
					// treat as unset.
					DateTime dtClearDate = new DateTime(1,1,1);
					switch (objFeePayment.PaymentMethod)
					{
						case ApplicationPaymentMethod.PPaymentCash:
							objFeePayment.CardAuthorization = "";
							objFeePayment.CardBank = "";
							objFeePayment.CardExpirationDate = dtClearDate;
							objFeePayment.CardholderName = "";
							objFeePayment.CardNumber="";
							objFeePayment.CardType="";
							objFeePayment.CheckAccountholderName = "";
							objFeePayment.CheckIssuingBank = "";
							objFeePayment.CheckNumber = "";
							objFeePayment.CheckwriterID = "";
							break;
						case ApplicationPaymentMethod.PPaymentCheck:
							objFeePayment.CardAuthorization = "";
							objFeePayment.CardBank = "";
							objFeePayment.CardExpirationDate = dtClearDate;
							objFeePayment.CardholderName = "";
							objFeePayment.CardNumber="";
							objFeePayment.CardType="";
							objFeePayment.EscrowAccount.AccountNumber = "";
							break;
						case ApplicationPaymentMethod.PPaymentCredit:
						case ApplicationPaymentMethod.PPaymentDebit:
							objFeePayment.CheckAccountholderName = "";
							objFeePayment.CheckIssuingBank = "";
							objFeePayment.CheckNumber = "";
							objFeePayment.CheckwriterID = "";
							objFeePayment.EscrowAccount.AccountNumber = "";
							break;
						case ApplicationPaymentMethod.PPaymentEscrow:
							objFeePayment.CardAuthorization = "";
							objFeePayment.CardBank = "";
							objFeePayment.CardExpirationDate = dtClearDate;
							objFeePayment.CardholderName = "";
							objFeePayment.CardNumber="";
							objFeePayment.CardType="";
							objFeePayment.CheckAccountholderName = "";
							objFeePayment.CheckIssuingBank = "";
							objFeePayment.CheckNumber = "";
							objFeePayment.CheckwriterID = "";
							SaveStateValue(m_EscrowCurrentBalance, 0);
							SaveStateValue(m_EscrowAvailableBalance, 0);
							SaveStateValue(m_EscrowMinimumBalance, 0);
							break;
					}
				}
			}
			else
			{
				IPayment objPayment = (IPayment) base.CompList.GetByID(m_FEEPAYMENT);
				if (objPayment != null && objPayment.Method != "None")
				{
					DateTime dtClearDate = new DateTime(1,1,1);
				
					switch (objPayment.Method)
					{
						case "CASH":
							objPayment.CardAuthorization = "";
							objPayment.CardBank = "";
							objPayment.CardExpirationDate = dtClearDate;
							objPayment.CardholderName = "";
							objPayment.CardNumber="";
							objPayment.CardType="";
							objPayment.CheckAccountholderName = "";
							objPayment.CheckIssuingBank = "";
							objPayment.CheckNumber = "";
							objPayment.CheckwriterID = "";
							objPayment.EscrowAccount.AccountNumber = null;
							break;
						case "CHECK":
							objPayment.CardAuthorization = "";
							objPayment.CardBank = "";
							objPayment.CardExpirationDate = dtClearDate;
							objPayment.CardholderName = "";
							objPayment.CardNumber="";
							objPayment.CardType="";
							objPayment.EscrowAccount.AccountNumber = null;
							break;
						case "CREDIT":
						case "DEBIT":
							objPayment.CheckAccountholderName = "";
							objPayment.CheckIssuingBank = "";
							objPayment.CheckNumber = "";
							objPayment.CheckwriterID = "";
							objPayment.EscrowAccount.AccountNumber = null;
							break;
						case "ESCROW":
							objPayment.CardAuthorization = "";
							objPayment.CardBank = "";
							objPayment.CardExpirationDate = dtClearDate;
							objPayment.CardholderName = "";
							objPayment.CardNumber="";
							objPayment.CardType="";
							objPayment.CheckAccountholderName = "";
							objPayment.CheckIssuingBank = "";
							objPayment.CheckNumber = "";
							objPayment.CheckwriterID = "";
							SaveStateValue(m_EscrowCurrentBalance, 0);
							SaveStateValue(m_EscrowAvailableBalance, 0);
							SaveStateValue(m_EscrowMinimumBalance, 0);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Snapshots each list entry's PrimaryKey under its list key, so RestoreOldFeePayKeys can
		/// put them back after a save is rolled back.
		/// </summary>
		private Dictionary<string, int> BackupOldFeePayKeys()
		{
			Dictionary<string, int> backupOldKeys = new Dictionary<string, int>();

			foreach (DictionaryEntry item in m_AllPaymentList)
			{
				backupOldKeys.Add(item.Key.ToString(), (int) ((Welririx.Core.Business.IComponent) item.Value).PrimaryKey);
			}

			return backupOldKeys;
		}

		/// <summary>
		/// Entries missing from the snapshot come back as 0 from TryGetValue, and keys of 0 or
		/// below are left untouched.
		/// </summary>
		private void RestoreOldFeePayKeys(Dictionary<string, int> oldKeys)
		{
			int nkey;
			foreach (DictionaryEntry item in m_AllPaymentList)
			{
				oldKeys.TryGetValue(item.Key.ToString(), out nkey);
				if (nkey > 0)
				{
					((Welririx.Core.Business.IComponent) item.Value).PrimaryKey = nkey;
				}
			}
		}

		/// <summary>
		/// Billing-license checks before saving. Selected fees from more than one billing account
		/// are refused outright. If that single account differs from the application's account, at
		/// least one payment is required, every pending payment is pointed at that account, and a
		/// confirmation naming its number is shown. Otherwise the over or under confirmation
		/// applies, or the save or supervisor approval starts directly. Any message opens a box
		/// whose answer goes to OnConfirmBillingMessageBoxClosed.
		/// </summary>
		private Result OnFeeBillingPaymentPriorSave()
		{
			Result results = Result.Success;
			decimal DMpriorBalanceAmt = 0.0M;
			string sMessage = null;
			IEnumerable<IFee> allSelectedFees = m_AllSelectedFeesList.ToList().OfType<IFee>();
			 
			// Example: fees on accounts 10, 10 and 12 give two distinct keys and are refused.
			if( allSelectedFees.Select(x => x.AccountKey).Distinct().Count() > 1)
			{
				results = this.OpenMessageBox(LoadLocalString("CannotPayFeesFromCurrentAndPriorAccount"));
			}
			else
			{
				// With one distinct account key, any fee differing from the application's account
				// means all selected fees belong to that other account.
				if (allSelectedFees.Any(x => x.AccountKey != x.Application.Account))
				{
					if (m_AllPaymentList.ToList().Count == 0)
					{
						return this.OpenMessageBox(LoadLocalString("PaymentRequiredForPriorAccountFees"));

					}

					IAccount objAccount = this.NewComponent<IAccount>();
					objAccount.AccountKey = allSelectedFees.First().AccountKey;
					results = objAccount.Load();

					foreach (var componentItem in m_AllPaymentList.ToList())
					{
						if (componentItem is IPayment)
						{
							((IPayment)componentItem).Account.AccountKey = objAccount.AccountKey;
						}
					}

					DMpriorBalanceAmt = (decimal) GetStateValue(m_BalanceAmt);
					
					// A negative balance means payments exceed what is owed, and a balance above
					// 0.005 means they fall short. Example: -20 picks the over message, 15 the
					// under message, and 0 the plain prior-account message.
					if (m_AllPaymentList.Count > 0 && DMpriorBalanceAmt < 0.0M && m_TotalSelectedFees != 0.0M)
					{
						sMessage = LoadLocalString("PayConfirmOverPriorBillingAccount", objAccount.Number);
					}
					else if (m_AllPaymentList.Count > 0 && DMpriorBalanceAmt > 0.005M && m_TotalSelectedFees != 0.0M)
					{
						sMessage = LoadLocalString("PayConfirmUnderPriorBillingAccount", objAccount.Number);
					}
					else
					{
						sMessage = LoadLocalString("PayFeesForPriorAccount", objAccount.Number);
					}
				}
				else
				{
					IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
					decimal DMexistingBalanceAmt = 0.0M;
					
					// When no new payment is entered but fees are selected and an overpayment
					// balance exists, the user must still enter a payment.
					objPlanningApplication.Application.GetOverpaymentBalance(ref DMexistingBalanceAmt, CDRProductFamily.PLAN);
					if (m_AllPaymentList.Count == 0 && m_TotalSelectedFees != 0.0M && DMexistingBalanceAmt != 0.0M)
					{
						return this.OpenMessageBox(LoadLocalString("PaymentRequiredNotOnlyOverpayment"));
						
					}
				 
					DMpriorBalanceAmt = (decimal) GetStateValue(m_BalanceAmt);
					
					if (m_AllPaymentList.Count > 0 && DMpriorBalanceAmt < 0.0M && m_TotalSelectedFees != 0.0M)
					{
						sMessage = LoadLocalString("PayConfirmOver");
					}
					else if (m_AllPaymentList.Count > 0 && DMpriorBalanceAmt > 0.005M && m_TotalSelectedFees != 0.0M)
					{
						sMessage = LoadLocalString("PayConfirmUnder");
					}
					else if (CheckEscrowPaymentApproval() == false)
					{
						results = OnFeePaymentSave();
					}
					else
					{
						results = OpenSupervisorApprovalWindow();
					}
				}
			}
			if (results.IsSuccess)
			{
				// The confirmation box opens only when the checks above succeeded and chose a
				// message.
				if (sMessage != null && sMessage.Length > 0)
				{
					this.OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.OKCancelSeverity, "Pay Fee Confirm Message", "",
						new Welririx.UI.Web.Events.EventDelegate (this.OnConfirmBillingMessageBoxClosed), 
						CmdShowMessageBox.MessageBoxButton.BtnOk, CmdShowMessageBox.MessageBoxButton.BtnHelp, CmdShowMessageBox.MessageBoxButton.BtnCancel);
				}
			}

			return results;
		}
		
		/// <summary>
		/// OK runs the save, or the supervisor approval when escrow needs it; Cancel records the
		/// main page again; Help has no branch here.
		/// </summary>
		public Result OnConfirmBillingMessageBoxClosed(params object[] args)
		{
			Result results = Result.Success;
			string sButtonClicked = "";
			if (args != null && args.Length > 0)
			{
				sButtonClicked = args[0].ToString();
				if (sButtonClicked == CmdShowMessageBox.MessageBoxButton.BtnOk.ToString())
				{
					if (CheckEscrowPaymentApproval() == false)
					{
						results = OnFeePaymentSave();
					}
					else
					{
						results = OpenSupervisorApprovalWindow();
					}
				}
				
				else if (sButtonClicked == CmdShowMessageBox.MessageBoxButton.BtnCancel.ToString())
				{
					this.OnModalWindowClose();
				}
			}

			return results;
		}

		/// <summary>
		/// Saves inside the "PayFee" transaction. Steps: snapshot payment keys, reload the
		/// application, apply payments, stamp the last activity time, update, commit. After a
		/// commit that returns no NoDataFound code the application moves on with ProcessNextState,
		/// and on success CompList is cleared and the view closes with "Save". A failure before
		/// commit rolls back and restores the snapshot keys. A NoPaymentEntered result is replaced
		/// by an empty Result because SaveRegularPayments has already told the user. An exception
		/// also rolls back, restores keys and shows the error box.
		/// </summary>
		public Result OnFeePaymentSave()
		{
			Result results = Result.Success;
			IPlanningApplication objPlanningApplication = (IPlanningApplication) this.CompList.GetByID(m_APPLAN);
			if (objPlanningApplication != null)
			{
				Dictionary<string, int> oldKeys = this.BackupOldFeePayKeys();
				results += objPlanningApplication.BeginTransaction("PayFee");
				
				if(results.IsSuccess)
				{
					try
					{
						// A failed reload skips straight to the rollback branch.
						results = objPlanningApplication.LoadByKey();
						if (results.IsSuccess)
						{
							if (results.IsSuccess)
							{
								results += SaveRegularPayments();
							}
						}
						if (results.IsSuccess)
						{
							objPlanningApplication.LastActivityDateTime = ServerApplication.GetDateNow();
							results += objPlanningApplication.Update();
						}
						
						if (results.IsSuccess)
						{
							results += objPlanningApplication.CommitTransaction("PayFee");

							if (results.IsSuccess && results.Code != Result.NoDataFound.Code)
							{
								results += objPlanningApplication.ProcessNextState();
							}

							if (results.IsSuccess)
							{
								base.CompList.Clear();

								return this.CloseView(true, "Save");

							}

						}
						else
						{
							objPlanningApplication.RollBackTransaction("PayFee");
							RestoreOldFeePayKeys(oldKeys);
							if (results.Code == ResultCodesApplet.NoPaymentEntered)
								results = new Result();
						}

					}
					catch(Exception e)
					{
						results += objPlanningApplication.RollBackTransaction("PayFee");
						RestoreOldFeePayKeys(oldKeys);
						base.OpenErrorBox(e);
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Applies the pending payments to the selected fees. Regular fees are applied when there
		/// are payments, a non-zero overpayment balance or a negative fee balance
		/// (m_DiscountCheck), so credits alone can settle fees. Positive selected fees with none of
		/// these produce a critical NoPaymentEntered result after telling the user. At-cost fees
		/// are then paid from deposits only when some are selected and the deposit total is
		/// non-zero.
		/// </summary>
		private Result SaveRegularPayments()
		{
			Result results = Result.Success;

			decimal dmOverpaymentBalance = 0.0M;
			bool isredeemOK = true;
			bool bGetOverCheckBox = (bool) GetStateValue(m_DiscountCheck);

			IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
			IApplicant objApplicant = (IApplicant) ServerApplication.NewComponent("Welririx.CDR.Planning.Applicant", null, CurrentUser);
			ISupervisorApproval objSupervisorApproval = (ISupervisorApproval) base.CompList.GetByID(m_SupervisorApproval);
			
			if (objPlanningApplication != null && objApplicant != null && objSupervisorApproval!= null)
			{
				if (objPlanningApplication != null && objPlanningApplication.Application.ApplicationKey > 1)
				{
					objPlanningApplication.Application.GetOverpaymentBalance(ref dmOverpaymentBalance, CDRProductFamily.PLAN);
				}
				
				// The applicant key comes from state; the fresh applicant component is not loaded
				// here.
				objApplicant.ApplicantKey = (int) GetStateValue(m_ApplicantKey);

				if (m_AllPaymentList.Count > 0 || dmOverpaymentBalance != 0.0M || bGetOverCheckBox)
				{
					if (m_AllSelectedFeesList.Count > 0)
					{		 
						results = objPlanningApplication.ApplyRegularPayments(objApplicant, m_AllPaymentList, m_AllSelectedFeesList, objSupervisorApproval);
					}
				}
				else if(m_TotalSelectedFees > 0.0M && m_AllSelectedFeesList.Count > 0) // no payment entered: stop and tell the user
				{
					base.OpenMessageBox("There are no payments entered");
					isredeemOK = false;
					results = new Result(ResultCodesApplet.NoPaymentEntered, ResultSeverity.Critical, "SaveRegularPayment(): no payment entered.");
				}
				
				if (results.IsSuccess)
				{
					if (isredeemOK == true && m_AllAtCostFeesList.Count >0 && objPlanningApplication.Application.TotalDeposits != 0.0M)
					{
						results = objPlanningApplication.PaySelectedAtCostFees(objApplicant, m_AllAtCostFeesList);
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Applies the summed source-budget amounts for the applicant in state; an empty or missing
		/// hashtable leaves the result at Success.
		/// </summary>
		private Result SaveSourceBudgetPayment()
		{
			Result results = Result.Success;

			IPlanningApplication objPlanningApplication = (IPlanningApplication) this.CompList.GetByID(m_APPLAN);
			IApplicant objApplicant= (IApplicant) ServerApplication.NewComponent("Welririx.CDR.Planning.Applicant", null, CurrentUser);
			if (objApplicant != null && objPlanningApplication != null)
			{
				if (m_SrcBgtNoHashTable != null && m_SrcBgtNoHashTable.Count > 0)
				{
					objApplicant.ApplicantKey = (int) GetStateValue(m_ApplicantKey);
					results = objPlanningApplication.ApplySourceBudgetPayments(objApplicant, m_SrcBgtNoHashTable, m_AllSrcBudgetFeesList);
				}
			}
			return results;
		}

		/// <summary>
		/// Entry point for paying. It needs selected regular or at-cost fees and an applicant
		/// selection. With billing it defers to OnFeeBillingPaymentPriorSave. Without billing it
		/// refuses escrow totals above the fees plus credit. It saves directly when the balance is
		/// exactly 0 with fees selected, or when at-cost fees can draw on deposits. It refuses
		/// at-cost fees when no deposits exist, and otherwise asks to confirm an over or under
		/// payment.
		/// </summary>
		public Result ConfirmPayment()
		{
			Result results = Result.Success ;
			decimal dmBalanceAmt = 0.0M;

			// Create Payment and apply it to the selected regular fees and/or at-cost fees
			IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
			if (m_AllSelectedFeesList.Count > 0 || m_AllAtCostFeesList.Count > 0)
			{
				results = GetSelectedApplicant();
				if (results.Code != Result.NoDataFound.Code)
				{
					if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == true)
					{
						results = OnFeeBillingPaymentPriorSave();
					}
					else
					{
						if (CheckEscrowOverpayment() == false)
						{
							dmBalanceAmt = (decimal) GetStateValue(m_BalanceAmt);
							// Example: fees 200, payments 200 and no credit give a balance of 0,
							// so the save or approval starts without a prompt.
							if (((dmBalanceAmt == 0.0M && m_TotalSelectedFees != 0.0M)||(m_TotalSelectedAtCostFees != 0.0M && objPlanningApplication.Application.TotalDeposits > 0.0M)))
							{
								if (CheckEscrowPaymentApproval() == false)
								{
									results = OnFeePaymentSave();
								}
								else
								{
									results = OpenSupervisorApprovalWindow();
								}
							}
							else if (m_TotalSelectedAtCostFees != 0.0M && objPlanningApplication.Application.TotalDeposits == 0.0M)
							{
								base.OpenMessageBox("No deposit balance available. Cannot pay atcost fees");
							}
							else
							{
							
								string sMessage = null;
			
								if (ServerApplication.Strings != null)
								{
									// A negative balance (payments exceed fees) loads the over
									// text; a balance above 0.005 loads the under text.
									if (dmBalanceAmt < 0.0M)
									{
										results = ServerApplication.Strings.LoadLocalString(ref sMessage, this, "PayConfirmOver");
									}	
									else if (dmBalanceAmt > 0.005M)
									{
										results = ServerApplication.Strings.LoadLocalString(ref sMessage, this, "PayConfirmUnder");	
									}
								}

								if (results.IsSuccess && sMessage != null && sMessage.Length > 0)
								{
									this.OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.OKCancelSeverity, "Pay Fee Confirm Message", "",
										new Welririx.UI.Web.Events.EventDelegate (this.OnConfirmMessageBoxClosed), 
										CmdShowMessageBox.MessageBoxButton.BtnOk, CmdShowMessageBox.MessageBoxButton.BtnHelp, CmdShowMessageBox.MessageBoxButton.BtnCancel);
								}
							}
						}
						else
						{
							base.OpenMessageBox("Escrow payments and overpayments cannot be more than the selected fees");

						}
					}
				}
			}
			else
			{
				base.OpenMessageBox("There are no selected fees");
			}
			return results;
		}
		
		/// <summary>
		/// The page is pushed before the window opens so the stack names it; OnApproval later
		/// closes it with OnFeePaymentSave as the next step.
		/// </summary>
		public Result OpenSupervisorApprovalWindow()
		{
			Result results = Result.Success;
			
			AddCurrentPage("PlanFeeSupervisor.aspx");
			results = base.OpenModalWindow(base.PagePath + "/PlanFeeSupervisor.aspx", 600, 600, "Supervisor Approval");

			return results;
		}

		/// <summary>
		/// Non-billing twin of OnConfirmBillingMessageBoxClosed: OK saves or asks for approval, and
		/// Cancel records the main page again.
		/// </summary>
		public Result OnConfirmMessageBoxClosed(params object[] args)
		{
			Result results = Result.Success;
			string sButtonClicked = "";
			if (args != null && args.Length > 0)
			{
				sButtonClicked = args[0].ToString();
				if (sButtonClicked == CmdShowMessageBox.MessageBoxButton.BtnOk.ToString())
				{
					if (CheckEscrowPaymentApproval() == false)
					{
						results = OnFeePaymentSave();
					}
					else
					{
						results = OpenSupervisorApprovalWindow();
					}
				}
				else if (sButtonClicked == CmdShowMessageBox.MessageBoxButton.BtnCancel.ToString())
				{
					this.OnModalWindowClose();
				}
			}

			return results;
		}
		
		/// <summary>
		/// Confirmation-page OK. With billing the modal closes and OnFeeBillingPaymentPriorSave
		/// runs again; otherwise it closes into OnFeePaymentSave, or opens the supervisor window
		/// when escrow approval is needed.
		/// </summary>
		public Result OnPayFeeConfirmOK()
		{
			Result results = Result.Success;

			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == true)
			{
				results = base.CloseModalView("OnFeeBillingPaymentPriorSave");
			}
			else
			{
				if (CheckEscrowPaymentApproval() == false)
				{
					results = base.CloseModalView("OnFeePaymentSave");
				}
				else
				{
					results = OpenSupervisorApprovalWindow();
				}
			}
			return results;
		}

		/// <summary>
		/// Closes the confirmation page; OnModalWindowClose then pushes the main page so
		/// InitialLoad treats it as current.
		/// </summary>
		public Result OnPayFeeConfirmCancel()
		{
			return base.CloseModalView("OnModalWindowClose");
		}
		
		public void OnModalWindowClose()
		{
			AddCurrentPage("PlanFeePayment.aspx");

		}

		/// <summary>
		/// Returns true when some pending escrow payment exceeds its account's available balance,
		/// as freshly loaded by account number, and the CDR configuration requires approval for the
		/// application's product family. Example: a 500 payment against 300 available is flagged.
		/// The flagged accounts are gathered into the shared escrow collection, which is cleared
		/// first and then put back into CompList under m_EscrowAccountCollection.
		/// </summary>
		private bool CheckEscrowPaymentApproval()
		{
			Result results = Result.Success;
			bool result = false;

			ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
			IEscrowAccountCollection objEscrowAccountCollection = (IEscrowAccountCollection) base.CompList.GetByID(m_EscrowAccountCollection);
			if (objEscrowAccountCollection != null && paymentList != null && paymentList.Count > 0)
			{
				objEscrowAccountCollection.Clear ();
				foreach (DictionaryEntry item in paymentList)
				{
					if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == true)
					{
						IPayment objFeeBillingPayment = ServerApplication.NewComponent<IPayment>(this.CurrentUser);
						if (objFeeBillingPayment != null)
						{
							objFeeBillingPayment = (Welririx.Billing.IPayment)item.Value;
							if (objFeeBillingPayment != null && (objFeeBillingPayment.Method.ToUpper() == "ESCROW"))
							{
								IEscrowAccount tempEscrowAccount = (IEscrowAccount) ServerApplication.NewComponent("Welririx.Resources.EscrowAccount", null, this.CurrentUser);
								if (tempEscrowAccount != null)
								{
									tempEscrowAccount.AccountNumber = objFeeBillingPayment.EscrowAccount.AccountNumber;
									results += tempEscrowAccount.LoadByID();
									if (results.IsSuccess && objFeeBillingPayment.Amount > tempEscrowAccount.AvailableBalance)
									{
										result = true;
										results += objEscrowAccountCollection.Add(tempEscrowAccount);
									}
								}
							}
						}
					}
					else
					{
						IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
						if (objFeePayment != null)
						{
							objFeePayment = (IFeePayment)item.Value;
							if (objFeePayment != null && objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
							{
								IEscrowAccount tempEscrowAccount = (IEscrowAccount) ServerApplication.NewComponent("Welririx.Resources.EscrowAccount", null, this.CurrentUser);
								if (tempEscrowAccount != null)
								{
									tempEscrowAccount.AccountNumber = objFeePayment.EscrowAccount.AccountNumber;
									results += tempEscrowAccount.LoadByID();
									if (results.IsSuccess && objFeePayment.PaymentAmount > tempEscrowAccount.AvailableBalance)
									{
										result = true;
										results += objEscrowAccountCollection.Add(tempEscrowAccount);
									}
								}
							}
						}
					}
				}			
				if (results.IsSuccess)
				{
					base.CompList.Add(objEscrowAccountCollection, m_EscrowAccountCollection);
				}
			}
			if (result)
			{
				// When the configuration says escrow payments need no approval, the flag is
				// dropped; a missing configuration keeps it.
				CDRConfig objCDRConfig = (CDRConfig)ServerApplication.ConfigContext.GetConfig("CDR");
				IPlanningApplication objApp = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
				if (objCDRConfig != null && !objCDRConfig.PayWithEscrowRequiresApproval(objApp.Application.CDRProductFamily))
				{
					result = false;
				}
			}		
			return result;
		}

		/// <summary>
		/// Non-billing check that escrow payments do not exceed the fees they pay. It sums the
		/// escrow payment amounts and compares them with the selected fees plus the overpayment
		/// balance, which SetTotalFields treats as a negative credit. Example: fees 300, credit -50
		/// and escrow 280 give 250 &lt; 280, so it returns true. No escrow payments always returns
		/// false.
		/// </summary>
		private bool CheckEscrowOverpayment()
		{
			Result results = Result.Success;
			bool result = false;
			decimal TotalEscrowPayments = 0.0M;
			decimal RefundAmt = 0.0M;
			
			ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
			IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
			objPlanningApplication.Application.GetOverpaymentBalance(ref RefundAmt, CDRProductFamily.PLAN);
			
			if (paymentList != null && paymentList.Count > 0)
			{
				
				foreach (DictionaryEntry item in paymentList)
				{
					IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
					if (objFeePayment != null)
					{
						objFeePayment = (IFeePayment)item.Value;
						if (objFeePayment != null && objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
						{
							TotalEscrowPayments += objFeePayment.PaymentAmount;
						}
					}
				}
			}
			
			if ((TotalEscrowPayments > 0) && (m_TotalSelectedFees + RefundAmt < TotalEscrowPayments))
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Reads the selected rows of gApplicants and stores the contact and applicant keys from
		/// the cells bound to Contact.ContactKey and ApplicantKey. When several rows are selected
		/// the last one wins. No selection shows a message, resets both keys to the marker 1 and
		/// returns NoDataFound. When there is no grid state nothing changes and the result is
		/// Success.
		/// </summary>
		private Result GetSelectedApplicant()
		{
			Result results = Result.Success;

			string strApplicants = "gApplicants";
			if (strApplicants != null)
			{
				GridState gsApp = GetControlValue(strApplicants) as GridState;
				if (gsApp != null)
				{
					if (gsApp.SelectedRows.Count > 0)
					{
						foreach (GridState.GridRow r in gsApp.SelectedRows)
						{
							foreach (GridState.GridCell cel in r.Cells)
							{
								if (cel.Column.ID != null)
								{
									if (cel.Column.Bind.CompareTo("Contact.ContactKey") == 0)
									{
										int n_Contact = int.Parse(cel.Value.ToString());
										// The previous value moves into _old only when the key
										// actually changes. Example: stored 25 and selected 30
										// give old 25 and current 30, while reselecting 30 leaves
										// both as they are.
										if ((int) GetStateValue(m_ContactKey) != n_Contact)
										{
	                                        SaveStateValue(m_ContactKey_old, GetStateValue(m_ContactKey)); 										
	                                        SaveStateValue(m_ContactKey, n_Contact);
										}
									}
									else if (cel.Column.Bind.CompareTo(m_ApplicantKey) == 0)
									{
										int n_Applicant = int.Parse(cel.Value.ToString());
										if ((int) GetStateValue(m_ApplicantKey) != n_Applicant)
										{
                                            SaveStateValue(m_ApplicantKey_old, GetStateValue(m_ApplicantKey));
                                            SaveStateValue(m_ApplicantKey, n_Applicant);
										}
									}
								}
							}
						}
					}
					else
					{
						base.OpenMessageBox("Select an applicant.");
						SaveStateValue(m_ContactKey, 1);
						SaveStateValue(m_ApplicantKey, 1);
						results = Result.NoDataFound;
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Removes every pending escrow payment, used after the applicant changes. It first counts
		/// the escrow payments. Each pass then removes one and breaks out of the foreach before
		/// enumeration continues over the changed list, and the while loop starts a fresh scan
		/// until the counted number is gone. Example: three payments with two escrow give two
		/// passes. State, the grid and the totals are refreshed afterwards.
		/// </summary>
		private Result DeleteEscrowAccount()
		{
			// Clean up the escrow results.
			Result results = Result.Success;

			if (m_AllPaymentList != null && m_AllPaymentList.Count > 0)
			{
				int n_NumberOfEscrowAccounts = 0;
				int n_ErasedEscrowAccounts = 0;

				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
				{
					// First calculate the number of escrow data we have.
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
						if (objFeePayment != null)
						{
							objFeePayment = (IFeePayment)item.Value;
							if (objFeePayment != null && objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
							{
								n_NumberOfEscrowAccounts +=1;
							}
						}
					}


					// Second delete all the escrow payment previously saved.
					if (n_NumberOfEscrowAccounts > 0)
					{
						while (n_ErasedEscrowAccounts < n_NumberOfEscrowAccounts)
						{ 
							foreach (DictionaryEntry item in m_AllPaymentList)
							{
								IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
								if (objFeePayment != null)
								{
									objFeePayment = (IFeePayment)item.Value;
									if (objFeePayment != null && objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
									{
										m_AllPaymentList.Remove(objFeePayment, objFeePayment.PaymentKey.ToString());
										this.SaveStateValue(m_AllPayments, m_AllPaymentList);
										n_ErasedEscrowAccounts +=1;
										break;
									}
								}
							}
						}
					}
					LoadPaymentGrid();
				}
				else
				{
					// First calculate the number of escrow data we have.
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						IPayment objFeeBillingPayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
						if (objFeeBillingPayment != null)
						{
							objFeeBillingPayment = (IPayment)item.Value;
							if (objFeeBillingPayment != null && objFeeBillingPayment.Method.ToUpper() == "ESCROW")
							{
								n_NumberOfEscrowAccounts +=1;
							}
						}
					}


					// Second delete all the escrow payment previously saved.
					if (n_NumberOfEscrowAccounts > 0)
					{
						while (n_ErasedEscrowAccounts < n_NumberOfEscrowAccounts)
						{ 
							foreach (DictionaryEntry item in m_AllPaymentList)
							{
								IPayment objFeePayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
								if (objFeePayment != null)
								{
									objFeePayment = (IPayment)item.Value;
									if (objFeePayment != null && objFeePayment.Method.ToUpper() == "ESCROW")
									{
										m_AllPaymentList.Remove(objFeePayment, objFeePayment.PaymentKey.ToString());
										this.SaveStateValue(m_AllPayments, m_AllPaymentList);
										n_ErasedEscrowAccounts +=1;
										break;
									}
								}
							}
						}
					}
					LoadBillingPaymentGrid();
				}
			}
			SetTotalFields();

			return results;
		}

		/// <summary>
		/// Validates the escrow row picked on the detail page. More than one row, or none, shows a
		/// message, resets the account ID to 1 and the balances to 0, and returns NoDataFound.
		/// Exactly one row stores its account number and balances as strings. The account is then
		/// reloaded, and a failed load or a status other than Active returns NoDataFound with a
		/// message.
		/// </summary>
		private Result GetSelectedEscrowAccount()
		{
			Result results = Result.Success;

			string strEsEditGrid = "gEscrowAccount";
			if (strEsEditGrid != null)
			{
				GridState gsEscrAcco = (GridState) GetControlValueContaining(strEsEditGrid);
				if (gsEscrAcco != null)
				{
					if (gsEscrAcco.SelectedRows.Count > 1)
					{
						base.OpenMessageBox("Cannot choose multiple Escrow accounts.");
						this.SaveStateValue(m_EscrowAccountID, 1);
						this.SaveStateValue(m_EscrowCurrentBalance, 0);
						this.SaveStateValue(m_EscrowAvailableBalance, 0);
						this.SaveStateValue(m_EscrowMinimumBalance, 0);
						results = Result.NoDataFound;
					}
					else if (gsEscrAcco.SelectedRows.Count == 1)
					{
						string sEscrowAccount = "";
						foreach (GridState.GridRow r in gsEscrAcco.SelectedRows)
						{
							foreach (GridState.GridCell cel in r.Cells)
							{
								if (cel.Column.ID != null)
								{
									if (cel.Column.Bind.CompareTo("AccountNumber") == 0)
									{
										sEscrowAccount = cel.Value.ToString();
										this.SaveStateValue(m_EscrowAccountID, cel.Value.ToString());										
									}
									if (cel.Column.Bind.CompareTo("AccountBalance") == 0)
									{
										// The balances are saved as strings, so OnPaymentSave
										// converts the current balance back through decimal.Parse.
										this.SaveStateValue(m_EscrowCurrentBalance, cel.Value.ToString());	

									}
									if (cel.Column.Bind.CompareTo("MinimumAccountBalanceValue") == 0)
									{
										this.SaveStateValue(m_EscrowMinimumBalance, cel.Value.ToString());	
									}
									if (cel.Column.Bind.CompareTo("AvailableBalance") == 0)
									{
										this.SaveStateValue(m_EscrowAvailableBalance, cel.Value.ToString());	
									}
								}
							}
						}
						{
							IEscrowAccount escrowAccount = (IEscrowAccount) ServerApplication.NewComponent("Welririx.Resources.EscrowAccount", null, this.CurrentUser);
							escrowAccount.AccountNumber = sEscrowAccount;
							results += escrowAccount.LoadByID();
							if (results.IsSuccess)
							{
								if (escrowAccount.AccountStatus != EscrowAccountStatus.Active)
								{
									base.OpenMessageBox("Cannot add payment. Escrow account is not Active.");
									results = Result.NoDataFound;
								}
							}
							else
							{
								base.OpenMessageBox ("Failed to load escrow account");
								results = Result.NoDataFound;
							}
						}
					}
					else
					{
						base.OpenMessageBox("Select an escrow account.");
						this.SaveStateValue(m_EscrowAccountID, 1);
						this.SaveStateValue(m_EscrowCurrentBalance, 0);
						this.SaveStateValue(m_EscrowAvailableBalance, 0);
						this.SaveStateValue(m_EscrowMinimumBalance, 0);
						results = Result.NoDataFound;
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Fills gFeePayGrid from the first table of the DataSet, using the page control when one
		/// is found and otherwise the posted grid state. A DataSet with no tables adds nothing.
		/// </summary>
		private Result LoadFeeGridData(DataSet dsFeeData)
		{
			Result results = Result.Success;
			string strDCTName = "gFeePayGrid";

			Grid gFeeCtl = (Grid) this.FindControl(strDCTName);
			if (gFeeCtl != null)
			{
				if (dsFeeData.Tables.Count > 0)
				{
					DataTable dtNew = dsFeeData.Tables[0];
					gFeeCtl.AddData(dtNew);
					// The grid is Database Order so will already be sorted
				}
			}
			else
			{
				GridState gsGridState = (GridState) GetControlValue(strDCTName);
				if (gsGridState != null)
				{
					if (dsFeeData.Tables.Count > 0)
					{
						DataTable dtNew = dsFeeData.Tables[0];
						gsGridState.AddData(dtNew);
						// The grid is Database Order so will already be sorted
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Runs only for an application key above 1. The same DataSet variable receives the unpaid
		/// fees and then, by ref, the unpaid at-cost fees. At-cost fees load only after the regular
		/// fees succeeded.
		/// </summary>
		private Result LoadFees()
		{
			Result results = Result.Success;
			DataSet dsFeeData;
			IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
			if (objPlanningApplication != null && objPlanningApplication.Application.ApplicationKey > 1)
			{
				results = objPlanningApplication.Application.GetUnpaidFees(out dsFeeData, CDRProductFamily.PLAN);
				if (results.IsSuccess)
				{
					results = LoadFeeGridData(dsFeeData);
				}

				if (results.IsSuccess)
				{
					results = objPlanningApplication.Application.GetUnpaidAtCostFees(ref dsFeeData, CDRProductFamily.PLAN);
					if (results.IsSuccess)
					{
						results = LoadAtCostFeeGridData(dsFeeData);
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Without billing, clears the selection list, the running total and the discount flag,
		/// then rebuilds them from the selected rows of gFeePayGrid. Passing 0 as the account key
		/// lets every row count toward the total.
		/// </summary>
		private Result GetSelectedFees()
		{
			Result results = Result.Success;

			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == true)
			{
				results = GetSelectedFeesBilling();
			}
			else
			{
				string strDCTName = "gFeePayGrid";
				if (strDCTName != null)
				{
					GridState gsFeeGridState = GetControlValue ( strDCTName) as GridState;
					if (gsFeeGridState != null)
					{
						m_AllSelectedFeesList.Clear();
						m_AllSrcBudgetFeesList.Clear();
						m_TotalSelectedFees = 0.0M;
						this.SaveStateValue(m_DiscountCheck, false);
						foreach (GridState.GridRow r in gsFeeGridState.SelectedRows)
						{
							IFee objFee = (IFee) ServerApplication.NewComponent("Welririx.CDR.Fee", null, this.CurrentUser);
							results += FillFeeInfoFromGridRow ( r, objFee,0 /*selectedFeeBillingAccountKey*/);
							if (results.IsSuccess)
							{
								if (m_AllSelectedFeesList != null && m_AllSrcBudgetFeesList != null)
								{
									objFee.CDRProductFamily = CDRProductFamily.PLAN;
									m_AllSelectedFeesList.Add(objFee, objFee.ApplicationFeeKey.ToString());
								}
							}
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Billing selection that keeps all fees on one billing account. The account of the first
		/// previously selected fee is remembered before the list is cleared. Rows on other accounts
		/// are left out, deselected and reported. Example: earlier fees on account 10 plus a newly
		/// ticked fee on account 12 leave only the account 10 fees. With no earlier selection the
		/// key is 0 and every row is accepted; OnFeeBillingPaymentPriorSave refuses mixed accounts
		/// later.
		/// </summary>
		private Result GetSelectedFeesBilling()
		{
			Result results = Result.Success;

			string strDCTName = "gFeePayGrid";
			int selectedFeeBillingAccountKey = 0;
            bool selectedFromMultiAccounts = false;
			IList<int> selectedRowKeys = new List<int>();

			if (m_AllSelectedFeesList != null )
			{
				var allSelectedFees = m_AllSelectedFeesList.ToList().OfType<IFee>();
				if (allSelectedFees.Count() > 0)
				{
					selectedFeeBillingAccountKey = allSelectedFees.First().AccountKey;
				}
			}

			GridState gsFeeGridState = GetControlValue ( strDCTName) as GridState;
			if (gsFeeGridState != null)
			{
				m_AllSelectedFeesList.Clear();
				m_AllSrcBudgetFeesList.Clear();
				m_TotalSelectedFees = 0.0M;
				this.SaveStateValue(m_DiscountCheck, false);
				
				if(gsFeeGridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow r in gsFeeGridState.SelectedRows)
					{
						IFee objFee = (IFee) ServerApplication.NewComponent("Welririx.CDR.Fee", null, this.CurrentUser);
						results += FillFeeInfoFromGridRow ( r, objFee, selectedFeeBillingAccountKey);
						if (results.IsSuccess)
						{
							if (m_AllSelectedFeesList != null && m_AllSrcBudgetFeesList != null)
							{
								if (selectedFeeBillingAccountKey == 0 || objFee.AccountKey == selectedFeeBillingAccountKey)
								{
									objFee.CDRProductFamily = CDRProductFamily.PLAN;
									m_AllSelectedFeesList.Add(objFee, objFee.ApplicationFeeKey.ToString());
								}
							}
							if (selectedFeeBillingAccountKey > 0 && objFee.AccountKey != selectedFeeBillingAccountKey)
							{
								selectedFromMultiAccounts = true;
								selectedRowKeys.Add(objFee.ApplicationFeeKey);
							}
						}
					}
				}
				
				// roll back selection
			    if (selectedFromMultiAccounts == true)
                {
                    // The ApplicationFeeKey is the row key, so passing false deselects exactly the
                    // rows on the other account.
                    foreach (object deselectKey in selectedRowKeys)
                    {
                         gsFeeGridState.SelectRowByKey(deselectKey, false);
                    } 
                    results = this.OpenMessageBox(LoadLocalString("CannotPayFeesFromCurrentAndPriorAccount"));
                }
			}
		
			return results;
		}

		private Result FillFeeInfoFromGridRow(GridState.GridRow aRow, IFee  objFee, int selectedFeeBillingAccountKey)
		{
			Result results = Result.Success;
			string sStatus="";

			if (objFee != null)
			{
				foreach ( GridState.GridCell grdCell in aRow.Cells)
				{
					if ( grdCell.Column.ID != null )
					{
						if ( grdCell.Column.Bind.CompareTo("Fee.ApplicationFeeKey") == 0 )
						{
							objFee.ApplicationFeeKey = int.Parse(grdCell.Value.ToString());
						}
						else if ( grdCell.Column.Bind.CompareTo ( "Fee.TotalAmount") == 0 )
						{
							continue;
						}
						else if ( grdCell.Column.Bind.CompareTo("Fee.FeeStatus") == 0 )
						{
							sStatus = grdCell.Value.ToString();
							if (sStatus[0] == 'U')
							{
								objFee.FeeStatus =FeeStatus.Unpaid;
							}
							else if (sStatus[0] == 'I')
							{
								objFee.FeeStatus = FeeStatus.Invoiced;
							}
						}
						else if (grdCell.Column.Bind.CompareTo("Fee.BudgetNumber") == 0 )
						{
							objFee.BudgetNumber.Code = grdCell.Value.ToString();
						}
						else if ( grdCell.Column.Bind.CompareTo("Fee.FeeType") == 0 )
						{
							objFee.FeeType = int.Parse(grdCell.Value.ToString());
						}
					}
				}

				if (objFee.ApplicationFeeKey > 1)
				{	
					results = objFee.LoadByKey();
					if (results.IsSuccess)
					{
						decimal[] FeeBalance = new decimal[15];
						int[] Keys = new int[15];
						IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
						if (FeeBalance != null && objPlanningApplication != null && Keys != null)
						{
							objFee.Application.ApplicationKey = objPlanningApplication.Application.ApplicationKey;

							// Puts the fee key in slot 1 of the 15-slot key array, leaving the
							// other slots 0, so the balance query covers just this fee.
							Keys.SetValue(objFee.ApplicationFeeKey, 1);
							objPlanningApplication.Application.GetAllBalances(FeeBalance, APFeeBalanceFlags.BalByKeys, Keys, CDRProductFamily.PLAN);
								
							if (FeeBalance != null)
							{
								// A filter key of 0 counts every fee; otherwise only fees on the
								// selected billing account add to the total.
								if (selectedFeeBillingAccountKey == 0 || objFee.AccountKey == selectedFeeBillingAccountKey)
								{
									m_TotalSelectedFees += (decimal)FeeBalance.GetValue(4);
								}
								objFee.TotalAmount = (decimal)FeeBalance.GetValue(4);
								if (objFee.TotalAmount < 0.0M)
								{
									this.SaveStateValue(m_DiscountCheck, true);
								}
							}
						}
					}
				}
			}
			return results;
		}
		
		/// <summary>
		/// Sums the hashtable amounts and negates them. Example: 40 and 60 give -100. An empty
		/// table gives 0.
		/// </summary>
		private Result GetSourceBudgetNumberFeesTotal(out decimal dmTotalSrcBgtFees)
		{
			Result results = Result.Success;
			dmTotalSrcBgtFees = 0.0M;

			if (m_SrcBgtNoHashTable.Count > 0)
			{
				IDictionaryEnumerator ide = m_SrcBgtNoHashTable.GetEnumerator();
				while (ide.MoveNext())
				{
					decimal temp = (decimal) ide.Value;
					dmTotalSrcBgtFees = dmTotalSrcBgtFees + temp;
				}
				dmTotalSrcBgtFees = dmTotalSrcBgtFees * -1.0M;
			}
			
			return results;
		}
		
		/// <summary>
		/// Rebuilds the hashtable from m_AllSrcBudgetFeesList, skipping fees with an empty source
		/// budget code. The first fee for a budget number adds its amount. A later one is merged
		/// only when the stored amount is positive and the enumerated key is the same object,
		/// because == on object compares references.
		/// </summary>
		private Result AddSourceBudgetNumberPaymentToList()
		{
			Result results = Result.Success;
			this.m_SrcBgtNoHashTable.Clear();
			if (m_AllSrcBudgetFeesList != null  && m_AllSrcBudgetFeesList.Count > 0 && m_SrcBgtNoHashTable != null)
			{
				foreach (DictionaryEntry item in m_AllSrcBudgetFeesList)
				{
					IFee objFee = (IFee) ServerApplication.NewComponent("Welririx.CDR.Fee", null, this.CurrentUser);
					if (objFee != null)
					{
						objFee = (IFee) item.Value;
						if (objFee != null && objFee.SourceBudgetNumber.Code.Length > 0)
						{
							if (m_SrcBgtNoHashTable.ContainsKey(objFee.SourceBudgetNumber) == false)
							{
								m_SrcBgtNoHashTable.Add(objFee.SourceBudgetNumber, objFee.TotalAmount);			
							}
							else
							{
								IDictionaryEnumerator ide = m_SrcBgtNoHashTable.GetEnumerator();
								while (ide.MoveNext())
								{
									decimal tempItemValue = (decimal) ide.Value;
									if (tempItemValue > 0.0M && ide.Key == (object) objFee.SourceBudgetNumber)
									{
										tempItemValue = tempItemValue + objFee.TotalAmount;
										m_SrcBgtNoHashTable.Remove(objFee.SourceBudgetNumber);
										m_SrcBgtNoHashTable.Add(objFee.SourceBudgetNumber, tempItemValue);
										break;
									}
								}
							}
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Lists one row per source budget number with keys counting up from the stored payment
		/// key, then saves the next free key. Example: stored 3 with two entries gives rows 3 and 4
		/// and stores 5. The posted grid state is preferred, with the page control used when there
		/// is none.
		/// </summary>
		private void LoadSourceBudgetPaymentGrid()
		{
			DataTable  dtFeePaymentGridData = new DataTable();

			SetupSourceBudgetPaymentGridData(dtFeePaymentGridData);

			if (m_SrcBgtNoHashTable != null && m_SrcBgtNoHashTable.Count > 0)
			{
				int nPaymentKey = (int) GetStateValue(m_PaymentKey);
				IDictionaryEnumerator ide = m_SrcBgtNoHashTable.GetEnumerator();
				while (ide.MoveNext())
				{
					decimal tempItemValue = (decimal) ide.Value;
					if (ide.Key != null)
					{
						FillSourceBudgetPaymentData(ide.Key.ToString(), tempItemValue, nPaymentKey, dtFeePaymentGridData);
						nPaymentKey +=1;
					}
				}

				string strSrcBgtGrid = "gSourceBudgetPayments";
				GridState gsGrid = (GridState) GetControlValue(strSrcBgtGrid);
				if (gsGrid != null)
				{
					gsGrid.AddData(dtFeePaymentGridData);
				}
				else if (gsGrid == null)
				{
					Grid gSrcBgtPayments = (Grid) FindControl(strSrcBgtGrid);
					if (gSrcBgtPayments != null)
					{
						gSrcBgtPayments.AddData(dtFeePaymentGridData);
					}
				}
				this.SaveStateValue(m_PaymentKey, nPaymentKey);
			}
		}

		/// <summary>
		/// Column order must match the object array in FillSourceBudgetPaymentData.
		/// </summary>
		private void SetupSourceBudgetPaymentGridData(DataTable TempTable)
		{
			// This function sets up the data for the the grid control and formats
			// the data accordingly.

			TempTable.Columns.Add("gcSPaymentKey", typeof(int));
			TempTable.Columns.Add("gcSSourceBudgetNo", typeof(string));
			TempTable.Columns.Add("gcSPaymentDate", typeof(DateTime));
			TempTable.Columns.Add("gcSPaymentAmt", typeof(decimal));
		}
		
		private void FillSourceBudgetPaymentData(string sSrcBgtNo, decimal dmAmt, int nPaymentKey, DataTable TempTable)
		{

			// The payment date is always the current server time, not a stored value.
			TempTable.Rows.Add(new Object[] {nPaymentKey,
											 sSrcBgtNo,
											 ServerApplication.GetDateNow(),
											 dmAmt});
		}
		
		/// <summary>
		/// Rebuilds the gFeePayments rows from the payment list in state. The description depends
		/// on the method: check number, card type and number, or escrow account number. The method
		/// column shows the enum name. A missing list adds nothing.
		/// </summary>
		private void LoadPaymentGrid()
		{
			DataTable  dtFeePaymentGridData = new DataTable();

			SetupPaymentGridData(dtFeePaymentGridData);

			ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
			if (paymentList != null)
			{
				foreach (DictionaryEntry item in paymentList)
				{
					IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
					if (objFeePayment != null)
					{
						objFeePayment = (IFeePayment) item.Value;
						if (objFeePayment != null)
						{
							string strDescInfo = "";

							if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCheck)
							{
								strDescInfo = "Check # ";
								strDescInfo += objFeePayment.CheckNumber.ToString();
							}
							else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentCredit ||
									 objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentDebit)
							{
								if (objFeePayment.CardType.Length > 0)
								{
									strDescInfo = objFeePayment.CardType.ToString();
									strDescInfo += " ";
								}
								// The card number follows the card type, separated by a space only
								// when a type is present.
								strDescInfo += objFeePayment.CardNumber.ToString();
							}
							else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.PPaymentEscrow)
							{
								strDescInfo = "Escrow Account # ";
								strDescInfo += objFeePayment.EscrowAccount.AccountNumber.ToString();

							}
	
							string strPaymentMethod ="";

							strPaymentMethod = objFeePayment.PaymentMethod.ToString();

							FillPaymentData(strPaymentMethod, objFeePayment.PaymentAmount, objFeePayment.PaymentKey, strDescInfo, objFeePayment.PaymentDateTime, dtFeePaymentGridData);
						}
					}
				}

				string strFeePayGrid = "gFeePayments";
				GridState gsGrid = (GridState) GetControlValue(strFeePayGrid);
				if (gsGrid != null)
				{
					gsGrid.AddData(dtFeePaymentGridData);
				}
				else if (gsGrid == null)
				{
					Grid gFeePayments = (Grid) FindControl(strFeePayGrid);
					if (gFeePayments != null)
					{
						gFeePayments.AddData(dtFeePaymentGridData);
					}
				}
			}
		}

		/// <summary>
		/// Billing twin of LoadPaymentGrid. For credit or debit only the card type is shown, and
		/// the method column shows the method string unchanged.
		/// </summary>
		private void LoadBillingPaymentGrid()
		{
			DataTable  dtFeePaymentGridData = new DataTable();

			SetupPaymentGridData(dtFeePaymentGridData);

			ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
			if (paymentList != null)
			{
				foreach (DictionaryEntry item in paymentList)
				{
					IPayment objPayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
					if (objPayment != null)
					{
						objPayment = (IPayment) item.Value;
						if (objPayment != null)
						{
							string strDescInfo = "";

							if (objPayment.Method.ToUpper() == "CHECK")
							{
								strDescInfo = "Check # ";
								strDescInfo += objPayment.CheckNumber;
							}
							else if (objPayment.Method.ToUpper() == "CREDIT" ||
									 objPayment.Method.ToUpper() == "DEBIT")
							{
								if (objPayment.CardType.Length > 0)
								{
									strDescInfo = objPayment.CardType.ToString();
									strDescInfo += " ";
								}
							}
							else if (objPayment.Method.ToUpper() == "ESCROW")
							{
								strDescInfo = "Escrow Account # ";
								strDescInfo += objPayment.EscrowAccount.AccountNumber.ToString();

							}
	
							string strPaymentMethod = "";

							strPaymentMethod = objPayment.Method;

							FillPaymentData(strPaymentMethod, objPayment.Amount, objPayment.PaymentKey, strDescInfo, objPayment.ReceivedDateTime, dtFeePaymentGridData);
						}
					}
				}

				string strFeePayGrid = "gFeePayments";
				GridState gsGrid = (GridState) GetControlValue(strFeePayGrid);
				if (gsGrid != null)
				{
					gsGrid.AddData(dtFeePaymentGridData);
				}
				else if (gsGrid == null)
				{
					Grid gFeePayments = (Grid) FindControl(strFeePayGrid);
					if (gFeePayments != null)
					{
						gFeePayments.AddData(dtFeePaymentGridData);
					}
				}
			}
		}
		
		/// <summary>
		/// Column order must match the object array in FillPaymentData.
		/// </summary>
		private void SetupPaymentGridData(DataTable TempTable)
		{
			// This function sets up the data for the the grid control and formats
			// the data accordingly.

			TempTable.Columns.Add("gcPaymentKey", typeof(int));
			TempTable.Columns.Add("gcPaymentMethod", typeof(string));
			TempTable.Columns.Add("gcPaymentDate", typeof(DateTime));
			TempTable.Columns.Add("gcPaymentAmt", typeof(decimal));
			TempTable.Columns.Add("gcPaymentDesc", typeof(string));
		}
		
		private void FillPaymentData(string sPaymentMethod, decimal dmAmt, int nPaymentKey, string sPaymentDesc, DateTime dPaymentDateTime, DataTable TempTable)
		{

			TempTable.Rows.Add(new Object[] {nPaymentKey, 
											 sPaymentMethod,
											 dPaymentDateTime,
											 dmAmt,
											 sPaymentDesc});
		}
		
		/// <summary>
		/// Copies the pending payment with the given key into the m_FEEPAYMENT editor for the
		/// active license; when no key matches, the editor is left as it was.
		/// </summary>
		private void GetFeePayment(int nPaymentKey)
		{
			ComponentList paymentList = (ComponentList) GetStateValue(m_AllPayments);
			
			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
			{
				IFeePayment objFeePaymentCtl = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);

				if (paymentList != null && objFeePaymentCtl != null)
				{
					foreach (DictionaryEntry item in paymentList)
					{
						IFeePayment tempFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
						if (tempFeePayment != null)
						{
							tempFeePayment = (IFeePayment) item.Value;
							if (tempFeePayment != null && tempFeePayment.PaymentKey == nPaymentKey)
							{
								objFeePaymentCtl.CopyFrom(tempFeePayment);
								break;
							}
						}
					}
				}
			}
			else
			{
				IPayment objPaymentCtl = (IPayment) base.CompList.GetByID(m_FEEPAYMENT);

				if (paymentList != null && objPaymentCtl != null)
				{
					foreach (DictionaryEntry item in paymentList)
					{
						IPayment tempFeePayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
						if (tempFeePayment != null)
						{
							tempFeePayment = (IPayment) item.Value;
							if (tempFeePayment != null && tempFeePayment.PaymentKey == nPaymentKey)
							{
								objPaymentCtl.CopyFrom(tempFeePayment);
								break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Removes the first payment with the key, saves the list to state and reloads the grid;
		/// the totals are recomputed even when the list was already empty.
		/// </summary>
		private void DeleteFeePayment(int nPaymentKey)
		{
			if (m_AllPaymentList != null && m_AllPaymentList.Count > 0)
			{
				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						IFeePayment objFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
						if (objFeePayment != null)
						{
							objFeePayment = (IFeePayment)item.Value;
							if (objFeePayment != null && objFeePayment.PaymentKey == nPaymentKey)
							{
								m_AllPaymentList.Remove(objFeePayment, objFeePayment.PaymentKey.ToString());
								this.SaveStateValue(m_AllPayments, m_AllPaymentList);
								break;
							}
						}
					}
					LoadPaymentGrid();
				}
				else
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						IPayment objFeeBillingPayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
						if (objFeeBillingPayment != null)
						{
							objFeeBillingPayment = (IPayment)item.Value;
							if (objFeeBillingPayment != null && objFeeBillingPayment.PaymentKey == nPaymentKey)
							{
								m_AllPaymentList.Remove(objFeeBillingPayment, objFeeBillingPayment.PaymentKey.ToString());
								this.SaveStateValue(m_AllPayments, m_AllPaymentList);
								break;
							}
						}
					}
					LoadBillingPaymentGrid();
				}
			}
			SetTotalFields();
		}

		/// <summary>
		/// Replaces the listed payment's values with the editor's by removing the entry, copying
		/// into it and re-adding it under the same key. The break right after keeps the foreach
		/// from continuing over the changed list.
		/// </summary>
		private void UpdateFeePayment(int nPaymentKey)
		{
			if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
			{
				IFeePayment objFeePaymentCtl = (IFeePayment) base.CompList.GetByID(m_FEEPAYMENT);
				if (m_AllPaymentList != null && m_AllPaymentList.Count > 0 && objFeePaymentCtl != null)
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						if (item.Value != null)
						{
							IFeePayment tempFeePayment = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
							tempFeePayment = (IFeePayment) item.Value;
							if (tempFeePayment != null && tempFeePayment.PaymentKey == nPaymentKey)
							{
								m_AllPaymentList.Remove(tempFeePayment, tempFeePayment.PaymentKey.ToString());
								tempFeePayment.CopyFrom(objFeePaymentCtl);
								m_AllPaymentList.Add(tempFeePayment, tempFeePayment.PaymentKey.ToString());
								break;
							}
						}
					}
				}
			}
			else
			{
				IPayment objPaymentCtl = (IPayment) base.CompList.GetByID(m_FEEPAYMENT);
				if (m_AllPaymentList != null && m_AllPaymentList.Count > 0 && objPaymentCtl != null)
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						if (item.Value != null)
						{
							IPayment tempFeePayment = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
							tempFeePayment = (IPayment) item.Value;
							if (tempFeePayment != null && tempFeePayment.PaymentKey == nPaymentKey)
							{
								m_AllPaymentList.Remove(tempFeePayment, tempFeePayment.PaymentKey.ToString());
								tempFeePayment.CopyFrom(objPaymentCtl);
								m_AllPaymentList.Add(tempFeePayment, tempFeePayment.PaymentKey.ToString());
								break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Payments are summed and negated so they reduce the balance in SetTotalFields. Example:
		/// 100 and 50 give -150. An empty list gives 0.
		/// </summary>
		private void GetFeePaymentTotalAmount(out decimal dmTotalAmount)
		{
			dmTotalAmount = 0.0M;
			if (m_AllPaymentList != null && m_AllPaymentList.Count >0) 
			{
				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == false)
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						if (item.Value != null)
						{
							IFeePayment FeePaymentCtl = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, this.CurrentUser);
							FeePaymentCtl = (IFeePayment) item.Value;
							if (FeePaymentCtl != null)
							{
								dmTotalAmount = dmTotalAmount + FeePaymentCtl.PaymentAmount;
							}
						}
					}
				}
				else
				{
					foreach (DictionaryEntry item in m_AllPaymentList)
					{
						if (item.Value != null)
						{
							IPayment FeePaymentCtl = (IPayment) ServerApplication.NewComponent("Welririx.Billing.Payment", null, this.CurrentUser);
							FeePaymentCtl = (IPayment) item.Value;
							if (FeePaymentCtl != null)
							{
								dmTotalAmount = dmTotalAmount + FeePaymentCtl.Amount;
							}
						}
					}
				}
				dmTotalAmount = dmTotalAmount * -1.0M;
			}
		}

		/// <summary>
		/// Computes the totals shown on the main page and stores the balance. The overpayment
		/// credit is capped at the selected fees, due is fees plus credit, and balance is due plus
		/// the negated payments. Example: fees 300, credit -80 and payments 150 give due 220 and
		/// balance 70. With fees 50 and credit -80 the credit is capped at -50, so due is 0. With
		/// billing and a single account among the selected fees, the credit is looked up for that
		/// account.
		/// </summary>
		private void SetTotalFields()
		{
			decimal dmDueAmt = 0.0M;
			decimal dmRefundAmt = 0.0M;
			decimal dmTotalPaymentAmt = 0.0M;
			decimal dmGetBalance = 0.0M;
			
			// Set Total Cost (Selected Fees)
			GetFeePaymentTotalAmount(out dmTotalPaymentAmt);

			base.SetControlValue("ebTotalSelectedFees", m_TotalSelectedFees.ToString());
			
			IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
			if (objPlanningApplication != null && objPlanningApplication.Application.ApplicationKey > 1)
			{
				// A separately loaded copy of the application is used so setting its Account does
				// not change the shared component.
				IApplication tempApplication = base.NewComponent<IApplication>();
				tempApplication.ApplicationKey = objPlanningApplication.Application.ApplicationKey;
				tempApplication.LoadByKey();
				if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing") == true && m_AllSelectedFeesList != null)
				{
					var allSelectedFees = m_AllSelectedFeesList.ToList().OfType<IFee>();
					if (allSelectedFees.Count() > 0)
					{
						if (allSelectedFees.Select(x => x.AccountKey).Distinct().Count() == 1)			
						{
							tempApplication.Account = allSelectedFees.First().AccountKey;
						}
					}
				}

				tempApplication.GetOverpaymentBalance(ref dmRefundAmt, CDRProductFamily.PLAN);
				if (dmRefundAmt != 0.0M)
				{
					decimal dmConvertedRefundAmt = dmRefundAmt * -1.0M;
					if (m_TotalSelectedFees <= dmConvertedRefundAmt)
					{
						dmRefundAmt = m_TotalSelectedFees;
						dmRefundAmt *= -1.0M;
					}
				}
			}
			base.SetControlValue("ebOverPayments", dmRefundAmt.ToString());

			
			dmDueAmt = m_TotalSelectedFees + dmRefundAmt;
			base.SetControlValue("ebAmountOwed", dmDueAmt.ToString());

			dmGetBalance = dmDueAmt + dmTotalPaymentAmt;
			this.SaveStateValue(m_BalanceAmt, dmGetBalance);
			base.SetControlValue("ebBalance", dmGetBalance.ToString());
			base.SetControlValue("ebTotalPayments", dmTotalPaymentAmt.ToString());
		}

		/// <summary>
		/// Only the at-cost total field is refreshed; at-cost fees stay out of the regular balance
		/// computed by SetTotalFields.
		/// </summary>
		public Result OnAtCostFeeSelect()
		{
			Result results = Result.Success;

			GetSelectedAtCostFees();
			base.SetControlValue("ebTotalAtCostSelected", m_TotalSelectedAtCostFees.ToString());

			return results;
		}

		/// <summary>
		/// Fills gAtCostFees from the first table, preferring the page control and otherwise the
		/// posted grid state.
		/// </summary>
		private Result LoadAtCostFeeGridData(DataSet dsFeeData)
		{
			Result results = Result.Success;
			string strDCTName = "gAtCostFees";

			Grid gAtCostFeesCtl = (Grid) this.FindControl(strDCTName);
			if (dsFeeData.Tables.Count > 0)
			{
				DataTable dtNew = dsFeeData.Tables[0];
				if (gAtCostFeesCtl != null)
				{
					gAtCostFeesCtl.AddData(dtNew);
					// The grid is Database Order so will already be sorted
				}
				else
				{
					GridState gsGridState = (GridState) GetControlValue(strDCTName);
					if (gsGridState != null)
					{
						gsGridState.AddData(dtNew);
						// The grid is Database Order so will already be sorted
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Rebuilds the at-cost selection from the selected rows of gAtCostFees, reading the cells
		/// and querying balances as FillFeeInfoFromGridRow does. There is no account filter, so
		/// every loaded fee's slot-4 balance adds to m_TotalSelectedAtCostFees.
		/// </summary>
		private Result GetSelectedAtCostFees()
		{
			Result results = Result.Success;

			string strStatus="";

			string strDCTName = "gAtCostFees";
			if (strDCTName != null)
			{
				GridState gsFeeGridState = GetControlValue ( strDCTName) as GridState;
				if (gsFeeGridState != null)
				{
					m_AllAtCostFeesList.Clear();
					m_TotalSelectedAtCostFees = 0.0M;
					if(gsFeeGridState.SelectedRows.Count > 0)
					{
						foreach (GridState.GridRow grWork in gsFeeGridState.SelectedRows)
						{
							IFee objFee = (IFee) ServerApplication.NewComponent("Welririx.CDR.Fee", null, this.CurrentUser);
							foreach ( GridState.GridCell grdCell in grWork.Cells)
							{
								if ( objFee != null && grdCell.Column.ID != null )
								{
									if ( grdCell.Column.Bind.CompareTo("Fee.ApplicationFeeKey") == 0 )
									{
										objFee.ApplicationFeeKey = int.Parse(grdCell.Value.ToString());
									}
									else if ( grdCell.Column.Bind.CompareTo ( "Fee.TotalAmount") == 0 )
									{
										continue;
									}
									else if ( grdCell.Column.Bind.CompareTo("Fee.FeeStatus") == 0 )
									{
										strStatus = grdCell.Value.ToString();
										if (strStatus[0] == 'U')
										{
											objFee.FeeStatus =FeeStatus.Unpaid;
										}
										else if (strStatus[0] == 'I')
										{
											objFee.FeeStatus = FeeStatus.Invoiced;
										}
									}
									else if (grdCell.Column.Bind.CompareTo("Fee.BudgetNumber") == 0 )
									{
										objFee.BudgetNumber.Code = grdCell.Value.ToString();
									}
									else if ( grdCell.Column.Bind.CompareTo("Fee.FeeType") == 0 )
									{
										objFee.FeeType = int.Parse(grdCell.Value.ToString());
									}
								}
							}

							if (objFee.ApplicationFeeKey > 1)
							{	
								results = objFee.LoadByKey();
								if (results.IsSuccess)
								{
									decimal[] FeeBalance = new decimal[15];
									int[] Keys = new int[15];
									IPlanningApplication objPlanningApplication = (IPlanningApplication) base.CompList.GetByID(m_APPLAN);
									if (FeeBalance != null && objPlanningApplication != null && Keys != null)
									{
										objFee.Application.ApplicationKey = objPlanningApplication.Application.ApplicationKey;

										Keys.SetValue(objFee.ApplicationFeeKey, 1);
										objPlanningApplication.Application.GetAllBalances(FeeBalance, APFeeBalanceFlags.BalByKeys, Keys, CDRProductFamily.PLAN);
								
										if (FeeBalance != null)
										{
											m_TotalSelectedAtCostFees += (decimal)FeeBalance.GetValue(4);
											objFee.TotalAmount = (decimal)FeeBalance.GetValue(4);
										}
									}
								}
							}
									
							objFee.CDRProductFamily = CDRProductFamily.PLAN;
							// The fee is added to the list whether or not the load and balance
							// step ran, keyed by its ApplicationFeeKey string.
							m_AllAtCostFeesList.Add(objFee, objFee.ApplicationFeeKey.ToString());
						}
					}
				}
			}
			return results;
		}
		#endregion
	}
}
