/*
 * Drives a multi-page wizard that refunds overpayments on a planning application: the user picks
 * an applicant, enters a refund amount, may have to pass a supervisor check, and then sees a
 * receipt. State is kept in two places. Applet state values hold the page stack, the selected
 * applicant key, the overpayment and refund amounts, and the refund key. The component list holds
 * the planning application, the fee transaction, the fee and the supervisor approval. InitView
 * loads the application and opens the applicant page. Each Next or Refund handler calls
 * SetViewPage and then pushes that page name with AddCurrentPage, and InitialLoad reads the top of
 * the stack to prepare the page. PerformTheRefund is where the refund is carried out, reached
 * either straight from the detail page or after the supervisor checks in OnFeeRefund.
 */
namespace Welririx.CDR.Planning
{
    using System;
    using System.Collections;

    using Welririx.CDR;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.CDRBusiness;
    using Welririx.CDRCommonApplet;
    using Welririx.Core.ConfigurationNew.Derived.CDR;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Implements functions of the Planning Fee Refund Overpayment Applet.
    /// </summary>
    public class PlanFeeRefundOverpaymentApplet : CDRFeePayAppletBase
    {
        /// <summary>
        /// Define the Is Primary Applicant grid column Id.
        /// </summary>
        private const string IsPrimaryApplicantGridColumnId = "gcPrimaryApplicant";

        /// <summary>
        /// Define the Responsible Account Holder Id.
        /// </summary>
        private const string RespAccountHolderGridColumnId = "gcRespAccountHolder";

        #region State Variables
        /// <summary>
        /// The first four names are IDs for components in CompList; the other five are keys for
        /// values saved with SaveStateValue and cleared in CleanUpStateSettings.
        /// </summary>
        private const String m_Plan                = "PlanningApplication";           // Planning Component
        private const String m_FeeTransaction      = "FeeTransaction";                // Fee Transaction
        private const String m_Fee                 = "Fee";                           // Fee Component
        private const String m_SupervisorApproval  = "SupervisorApproval";            // Supervisor Approval Component
        /// <summary>
        /// Holds a Stack of page file names whose top is the wizard page currently shown.
        /// </summary>
        private const String m_PageNav             = "PageNav";                       // Page navigation
        private const String m_ApplicantKey        = "ApplicantKey";                  // Selected Applicant
        /// <summary>
        /// SaveOverpayment is a decimal captured when the applicant page loads and shown on the
        /// receipt; ActOverpayment is the accepted refund amount, stored as a string by the detail
        /// step.
        /// </summary>
        private const String m_SaveOverpayment     = "SaveOverpayment";               // Actual Overpayment
        private const String m_ActOverpayment      = "ActOverpayment";                // Refund Amount
        /// <summary>
        /// Holds either the billing refund keys or an int refund transaction number, depending on
        /// the CDR Billing license test in PerformTheRefund; it starts at 1.
        /// </summary>
        private const String m_SaveRefundKey       = "SaveRefundKey";                 // Refund Key
        #endregion


        /// <summary>
        /// Constructor of PlanFeeRefundOverpaymentApplet
        /// </summary>
        public PlanFeeRefundOverpaymentApplet()
        {
        }


        /// <summary>
        /// Retrieve saved applet variables from previous instances
        /// </summary>
        /// <returns>Result</returns>
        protected override Welririx.Core.Result RetrieveStateSettings()
        {
            // Adds nothing to the base retrieval; this applet reads its values on demand with
            // GetStateValue.
            Welririx.Core.Result result = base.RetrieveStateSettings();

            return result;
        }

        /// <summary>
        /// Saves some Applet variables for the next instance
        /// </summary>
        /// <param name="final">Indicator for the final save state or not</param>
        protected override void SaveStateSettings(bool final) 
        {
            // Adds nothing to the base save; this applet's values are written by its own
            // SaveStateValue calls as each step runs.
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Cleans up the some Applet variables from previous instances
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Clears every wizard-specific key so a leftover page stack, applicant or refund key
            // does not carry into the next run of the wizard.
            this.ClearStateValue(m_PageNav);
            this.ClearStateValue(m_ApplicantKey);
            this.ClearStateValue(m_SaveOverpayment);
            this.ClearStateValue(m_ActOverpayment);
            this.ClearStateValue(m_SaveRefundKey);
        }

        /// <summary>
        /// Applet default values
        /// Allocate any objects used
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            try
            {
                // Starts empty; InitView pushes the applicant page as its first entry.
                Stack nav = new Stack();
                if(nav != null)
                    this.SaveStateValue(m_PageNav, nav);

                // The applicant key default of 1 is the same value GetSelectedApplicant falls back
                // to when nothing is selected. The refund key default of 1 makes the receipt's
                // non-billing branch, which needs a key above 1, show no refund transaction.
                this.SaveStateValue(m_ApplicantKey, 1);
                this.SaveStateValue(m_SaveOverpayment, 0.0m);
                this.SaveStateValue(m_ActOverpayment, 0.0m);
                this.SaveStateValue(m_SaveRefundKey, 1);

                // Base defaults run after the state values are seeded; the component list is then
                // cleared and rebuilt below.
                res = base.SetDefaultValues();

                // Make sure the component list is clean
                if(CompList != null)
                    CompList.Clear();

                // Planning Aplication
                CompList.Add(NewComponent(PlanningApplication.SClassName(), Context.CurrentUser), m_Plan);

                // Fee Transaction
                if(CompList.GetByID(m_FeeTransaction) == null)
                {
                    // Created without a parent through the server application; a null result
                    // simply leaves the fee transaction out of the list.
                    IFeeTransaction feeTrans = (IFeeTransaction)Welririx.Core.ServerApplication.NewComponent(FeeTransaction.SClassName(), null, CurrentUser);
                    if(feeTrans != null)
                        CompList.Add(feeTrans, m_FeeTransaction);
                }

                // Fee
                if(CompList.GetByID(m_Fee) == null)
                {
                    IFee fee = (IFee)Welririx.Core.ServerApplication.NewComponent(Fee.SClassName(), null, CurrentUser);
                    if(fee != null)
                        CompList.Add(fee, m_Fee);
                }

                // Supervisor approval is created even when approval is not required, because
                // PerformTheRefund always takes it from CompList, including on the path with no
                // supervisor page.
                if(CompList.GetByID(m_SupervisorApproval) == null)
                {
                    ISupervisorApproval supervisorCtrl = (ISupervisorApproval)Welririx.Core.ServerApplication.NewComponent(SupervisorApproval.SClassName(), null, CurrentUser);
                    if(supervisorCtrl != null)
                        CompList.Add(supervisorCtrl, m_SupervisorApproval);
                }
            }
            catch(Exception ex)
            {
                // Any exception is shown in an error box rather than rethrown, and res keeps the
                // value it had reached.
                this.OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Define the object pages' collection for this applet, if any.
        /// </summary>
        /// <param name="BusObjColl">The objects collection of the applet.</param>
        /// <returns>The result of the operation.</returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            // Pairs each wizard page with the planning application class and a component ID: the
            // applicant page with m_Plan and the detail page with m_FeeTransaction.
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("PlanFeeRefundOverpaymentApplicant.aspx",PlanningApplication.SClassName(),m_Plan));
            BusObjColl.Add(new BusObjPageItem("PlanFeeRefundOverpayment.aspx",PlanningApplication.SClassName(),m_FeeTransaction));
            
            return Result.Success;
        }

        /// <summary>
        /// First load -  invoked in the first client-server roundtrip.
        /// Initialize the components. Open the first view or page.
        /// </summary>
        /// <returns>The result of the operation</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            // The base load runs first; the page-specific setup below runs only if it succeeds.
            res += base.InitialLoad();

            if(res.IsSuccess)
            {
                // The top of the navigation stack names the page being set up; each handler pushes
                // it right after SetViewPage.
                string curPage = GetCurrentPage();
                if(curPage.CompareTo("PlanFeeRefundOverpayment.aspx") == 0)
                {
                    IPlanningApplication plan = (IPlanningApplication) CompList.GetByID(m_Plan);
                    IFeeTransaction feeTrans = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
                    if (plan != null && feeTrans != null)
                    {
                        // Pre-fills the refund with the full total overpayments, the largest
                        // amount OnFeeRefundDetailOverpaymentNext accepts; with 250.00 overpaid,
                        // the field starts at 250.00.
                        feeTrans.Amount = plan.Application.TotalOverpayments;
                    }
                    // Remove the Next or the Refund button, depending on whether
                    // refunding overpayments requires supervisor approval
                    NavigationBar navBar = FindControl<NavigationBar>("nbPlanRefundOverpaymentDetail");
                    if (navBar != null)
                    {
                        CDRConfig config = (CDRConfig)Welririx.Core.ServerApplication.ConfigContext.GetConfig("CDR");

                        // When approval is not required, the Next button is removed. Otherwise,
                        // including when no CDR config is found, the first button whose ID
                        // contains "btnRefund" is removed, so only one way forward is left on the
                        // page.
                        if (config != null && !config.RefundOverpaymentsRequiresApproval(plan.Application.CDRProductFamily))
                        {
                            int index = navBar.Items.FindButton(Button.PredefinedButtons.bID_Next);
                            if (index != -1)
                            {
                                navBar.Items.RemoveAt(index);
                            }
                        }
                        else
                        {
                            // Breaking right after Remove means the collection is not enumerated
                            // again after it changes, and only the first match is removed.
                            foreach (Button button in navBar.Items)
                            {
                                if (button.ID != null && (button.ID.Contains("btnRefund")))
                                {
                                    navBar.Items.Remove(button);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (curPage.CompareTo("PlanFeeRefundOverpaymentApplicant.aspx") == 0)
                {
                    ICommonApplication plan = CompList.GetById<ICommonApplication>(m_Plan);
                    Grid applicantGrid = (Grid)FindControl("gApplicants");

                    // Captures the total overpayments now so the receipt page can show it later
                    // from state.
                    this.SaveStateValue(m_SaveOverpayment, plan.Application.TotalOverpayments);

                    if (plan != null)
                    {
                        ICommonApplicant respAccountHolder;
                        // Selects the responsible account holder in the applicant grid. A failure
                        // such as NoDataFound leaves the grid columns as they are and is returned
                        // to the caller.
                        res = SelectAndGetResponsibleAccountHolder(plan, applicantGrid, out respAccountHolder);

                        /*
                         * Only show the containing columns when successful
                         * 
                         * Therefore, we check the failures (ie: NoDataFound) for a failure code,
                         * done to retain the old result behaviour
                         * 
                         * An Example of NoDataFound is when a given non-person account does not have
                         * a ResponsibleAccountHolder assigned as an Applicant
                         * */
                        if(res.IsSuccess)
                        {
                            // Shows or hides the primary-applicant and responsible-account-holder
                            // columns according to the application type.
                            res = ShowHideRespAccountHolderGridColumn(applicantGrid,plan.CommonApplicationType,IsPrimaryApplicantGridColumnId,RespAccountHolderGridColumnId);
                        }
                    }
                }
                else if (curPage.CompareTo("PlanFeeRefundOverpaymentReceipt.aspx") == 0)
                {
                    // Unboxed as decimal, matching the value stored when the applicant page loaded
                    // and the 0.0m default.
                    decimal dSaveOverpayment = (decimal)this.GetStateValue(m_SaveOverpayment);
                    this.SetControlValue("lbOverpayAmt", dSaveOverpayment.ToString());

                    string sCustomer = "";
                    string sAddr = "";

                    // If this is a CDR Billing customer, the refund has already taken place and we need
                    // to get the refund information.

                    if(this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    {
                        // Billing path: the refund amount is the string saved by the detail step,
                        // and SaveRefundKey holds the billing refund keys that PerformTheRefund
                        // saved under the same license test. ShowRefundDetails displays those
                        // keys.
                        this.SetControlValue("lbRefundAmt", (string)this.GetStateValue(m_ActOverpayment));

                        string sSaveRefundKeys = (string)this.GetStateValue(m_SaveRefundKey);
                        ShowRefundDetails(sSaveRefundKeys);

                        // The customer is reloaded from the applicant key chosen on the applicant
                        // page.
                        int iKey = (int)this.GetStateValue(m_ApplicantKey);
                        IApplicant customerApplicant = Welririx.Core.ServerApplication.NewComponent(Applicant.SClassName(), null, CurrentUser) as IApplicant;
                        customerApplicant.ApplicantKey = iKey;
                        res += customerApplicant.LoadByKey();

                        if(res.IsSuccess)
                        {
                            // Builds "first middle. last", adding the middle name and a period
                            // only when it is non-empty; names A, B and C give "A B. C", and an
                            // empty middle name gives "A C".
                            sCustomer = customerApplicant.Contact.Identity.FirstName.ToString() + " ";
                            if(customerApplicant.Contact.Identity.MiddleName.Length > 0)
                                sCustomer = sCustomer + customerApplicant.Contact.Identity.MiddleName.ToString() + ". ";
                            sCustomer = sCustomer + customerApplicant.Contact.Identity.LastName.ToString();

                            sAddr = sAddr + customerApplicant.Contact.AddressLine1.ToString();
                            if(customerApplicant.Contact.AddressLine1.Length > 0)
                                sAddr = sAddr + "\n";
                            sAddr = sAddr + customerApplicant.Contact.AddressLine2.ToString();
                            if(customerApplicant.Contact.AddressLine2.Length > 0)
                                sAddr = sAddr + "\n";
                            sAddr = sAddr + customerApplicant.Contact.City.ToString() + " ";
                            if(customerApplicant.Contact.State.Length > 0)
                                sAddr = sAddr + customerApplicant.Contact.State.ToString() + ",  ";
                            sAddr = sAddr + customerApplicant.Contact.PostalCode.ToString();
                        }
                    }
                    else
                    {
                        // Non-billing path: SaveRefundKey is an int refund transaction number. Any
                        // value of 1 or less, including the default, leaves the refund labels and
                        // customer details empty.
                        int iSaveRefundKey = (int)this.GetStateValue(m_SaveRefundKey);
                        if (iSaveRefundKey > 1)
                        {
                            IRefundTransaction refund = (IRefundTransaction)Welririx.Core.ServerApplication.NewComponent(RefundTransaction.SClassName(), null, CurrentUser);
                            if(refund != null)
                            {
                                refund.RefundTransactionNumber = iSaveRefundKey;
                                // Loads the refund by its transaction number to fill the amount,
                                // number and date-time labels.
                                refund.LoadByKey();
                                this.SetControlValue("lbRefundAmt",refund.RefundAmount.ToString());
                                this.SetControlValue("lbTransNo",refund.RefundTransactionNumber.ToString());
                                this.SetControlValue("lbTransDateTime",refund.TransactionDateTime.ToString());

                                // Customer and address come from the refund's contact, formatted
                                // the same way as in the billing branch.
                                res = refund.Contact.LoadByKey();
                                if(res.IsSuccess)
                                {
                                    sCustomer = refund.Contact.Identity.FirstName.ToString() + " ";
                                    if(refund.Contact.Identity.MiddleName.Length > 0)
                                        sCustomer = sCustomer + refund.Contact.Identity.MiddleName.ToString() + ". ";
                                    sCustomer = sCustomer + refund.Contact.Identity.LastName.ToString();

                                    sAddr = sAddr + refund.Contact.AddressLine1.ToString();
                                    if(refund.Contact.AddressLine1.Length > 0)
                                        sAddr = sAddr + "\n";
                                    sAddr = sAddr + refund.Contact.AddressLine2.ToString();
                                    if(refund.Contact.AddressLine2.Length > 0)
                                        sAddr = sAddr + "\n";
                                    sAddr = sAddr + refund.Contact.City.ToString() + " ";
                                    if(refund.Contact.State.Length > 0)
                                        sAddr = sAddr + refund.Contact.State.ToString() + ",  ";
                                    sAddr = sAddr + refund.Contact.PostalCode.ToString();
                                }
                            }
                        }
                    }
                    // The customer label is set only when a name was built, with a trailing
                    // newline; the address label is always set, even to an empty string.
                    Label lbCustomer = (Label) FindControl("lbCustomer");
                    if (lbCustomer != null && sCustomer.Length > 0)
                        lbCustomer.Text = sCustomer + "\n";
                    Label lbAddr = (Label) FindControl("lbAddr");
                    if (lbAddr != null)
                        lbAddr.Text = sAddr;
                }
            }

            return res;
        }

        #region Wizard Helpers
        /// <summary>
        /// Initializes the last view for the fee refund wizard
        /// </summary>
        /// <param name="objKey">The application key</param>
        /// <returns>The result from opening the view</returns>
        public override Result InitView(Object objKey)
        {
            Result res = Result.Success;

            try
            {
                // objKey must be a boxed int; any other type throws and ends in the error box.
                int key = (int)objKey;

                IPlanningApplication planning = (IPlanningApplication) CompList.GetByID(m_Plan);
                // Loads the application into the planning component that SetDefaultValues
                // registered.
                planning.PlanningApplicationKey = key;

                res = planning.LoadByKey();

                if(res.IsSuccess)
                {
                    
                    // Only after a successful load is the applicant page opened as an 800 by 636
                    // window and pushed as the first stack entry.
                    res = OpenWindow(PagePath + "/PlanFeeRefundOverpaymentApplicant.aspx", 800, 636);
                    AddCurrentPage("PlanFeeRefundOverpaymentApplicant.aspx");
                }
            }
            catch(Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Add the current page of the wizard to local cache
        /// </summary>
        /// <param name="sCurrentPageUrl">The URL of the wizard page</param>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            // Does nothing if no stack has been saved.
            Stack nav = (Stack) this.GetStateValue(m_PageNav);
            if (nav != null)
            nav.Push(sCurrentPageUrl);
        }

        /// <summary>
        /// Get the wizard page before the current wizard page
        /// </summary>
        /// <returns>The URL back to the last page of the wizard</returns>
        private string GetPreviousPage()
        {
            string sPrev = "";
            Stack nav = (Stack) this.GetStateValue(m_PageNav);
            if (nav != null)
            {
                // Popping the current page leaves the previous one on top. That page is returned
                // and stays on the stack as the new current page.
                nav.Pop();
                sPrev = (string)nav.Peek();
            }
            return sPrev;
        }

        /// <summary>
        /// Get the current wizard page
        /// </summary>
        /// <returns>The URL to the current page of the wizard</returns>
        private string GetCurrentPage()
        {
            string sCur = "";
            Stack nav = (Stack) this.GetStateValue(m_PageNav);
            if (nav != null)
            {
                // Reads the top without changing the stack.
                sCur = (string)nav.Peek();
            }
            return sCur;
        }
        #endregion

        #region Close
        /// <summary>
        /// Closes the overpayment refund dialog (Close Button)
        /// </summary>
        /// <returns>The return result of closing the view</returns>
        public Result OnRefundOverpaymentClose()
        {
            // Empties the component list before closing, so the loaded application and transaction
            // are not kept for a later run.
            CompList.Clear();
            return CloseView(true);
        }
        #endregion

        #region Previous Fee Refund Wizard pages
        /// <summary>
        /// Redirect users back to the previous page in the fee refund wizard (Previous Button)
        /// </summary>
        public void OnFeeRefundPrevious()
        {
            string sPage = "";
            string sURL = "";
            sPage = GetPreviousPage();
            // An empty name, which is returned when no stack exists, leaves the view where it is.
            if (sPage.Length > 0)
            {
                sURL = PagePath + "/" + sPage;
                SetViewPage(sURL);
            }
        }
        #endregion

        #region Fee Refund Overpayment Applicant Selector
        /// <summary>
        /// Moves the wizard from the applicant selector page to the detail page
        /// (Next Button)
        /// </summary>
        /// <returns>The result of the applicant selector page</returns>
        public Result OnRefundOverpaymentApplicantNext()
        {
            Result res = Result.Success;

            res = GetSelectedApplicant();

            // Only NoDataFound, which GetSelectedApplicant returns when no row is selected, keeps
            // the wizard on the applicant page.
            if (res.Code != Welririx.Core.Result.NoDataFound.Code)
            {
                SetViewPage(PagePath + "/PlanFeeRefundOverpayment.aspx");
                // Pushed after SetViewPage so that the stack top matches the page InitialLoad will
                // prepare.
                AddCurrentPage("PlanFeeRefundOverpayment.aspx");
            }

            return res;
        }
        #endregion

        #region Fee Refund Overpayment Detail Pages
        /// <summary>
        /// Moves the wizard from the overpayment detail page to the next page in the fee refund wizard 
        /// or to perform the refund for web users (Next Button)
        /// </summary>
        /// <returns>The result of the fee refund detail page</returns>
        public Result OnFeeRefundDetailOverpaymentNext()
        {
            Result res = Result.Success;

            if (ValidatePageControls())
            {
                IPlanningApplication planning = (IPlanningApplication) CompList.GetByID(m_Plan);
                IFeeTransaction transaction = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);

                if (transaction != null && planning != null)
                {
                    // Accepts amounts from 0.001 up to the total overpayments inclusive. With
                    // 120.00 overpaid, 120.00 passes, while 120.01 and 0 are rejected. A rejection
                    // returns Success, so only the field message reports it.
                    if ((transaction.Amount > planning.Application.TotalOverpayments) || (transaction.Amount < 0.001m))
                    {
                        SetValidationMessage("ebRefundAmt", "Invalid refund amount");
                        return res;
                    }
                }

                // Stored as a string because the receipt's billing branch reads it back with a
                // string cast.
                this.SaveStateValue(m_ActOverpayment, transaction.Amount.ToString());
                // Check the Enable Refund Overpayments Requires Supervisor Approval configuration
                CDRConfig config = (CDRConfig)Welririx.Core.ServerApplication.ConfigContext.GetConfig("CDR");

                // Uses the same config test as InitialLoad. When no approval is needed the refund
                // runs at once; approval required or a missing config sends the user to the
                // supervisor page.
                if (config != null && !config.RefundOverpaymentsRequiresApproval(planning.Application.CDRProductFamily))
                {
                    ISupervisorApproval supervisorApproval = (ISupervisorApproval) CompList.GetByID(m_SupervisorApproval);
                    res = PerformTheRefund(supervisorApproval);
                }
                else
                {
                    SetViewPage(PagePath + "/PlanFeeRefundSupervisor.aspx");
                    AddCurrentPage("PlanFeeRefundSupervisor.aspx");
                }
            }
            return res;
        }
        #endregion

        #region Fee Refund Wizard Page - Selecting the Supervisor and Refunding the fee transaction
        /// <summary>
        /// Performs the Fee Refund if the supervisor information is valid (Refund button)
        /// </summary>
        /// <returns>The result of the fee refund attempt</returns>
        public Result OnFeeRefund()
        {
            Result res = Result.Success;
            bool bRefund = true;

            if (ValidatePageControls())
            {
                ISupervisorApproval supervisorApproval = (ISupervisorApproval) CompList.GetByID(m_SupervisorApproval);

                if (supervisorApproval != null)
                {
                    // A null, empty or whitespace-only user name counts as missing.
                    bool bHasUserName = supervisorApproval.Supervisor.UserName != null
                        && supervisorApproval.Supervisor.UserName.Trim().Length > 0;
                    if (!bHasUserName)
                    {
                        // A supervisor is required whenever the configuration asks for approval
                        IPlanningApplication planning = (IPlanningApplication) CompList.GetByID(m_Plan);
                        CDRConfig config = (CDRConfig)Welririx.Core.ServerApplication.ConfigContext.GetConfig("CDR");
                        // A missing user name is an error when approval is required, or when the
                        // config or the application cannot be found. Otherwise the refund goes
                        // ahead without supervisor checks.
                        if (config == null || planning == null || config.RefundOverpaymentsRequiresApproval(planning.Application.CDRProductFamily))
                        {
                            SetValidationMessage("ebUserName", "A supervisor user name is required");
                            bRefund = false;
                        }
                    }
                    // Supervisor checks run only when a user name was given; if the supervisor
                    // cannot be loaded, res carries that failure and the IsSuccess test below
                    // blocks the refund.
                    if (bRefund && bHasUserName)
                    {
                        // validate supervisor user name
                        res = supervisorApproval.Supervisor.Load();
                        if (res.IsSuccess)
                        {
                            if (!supervisorApproval.Supervisor.Employee.IsSupervisor)
                            {
                                SetValidationMessage("ebUserName", "This user name does not belong to a supervisor");
                                bRefund = false;
                            }
                            else
                            {
                                // validate supervisor password
                                IAccessUser accessUser = (IAccessUser) Welririx.Core.ServerApplication.NewComponent(AccessUser.SClassName(), null, CurrentUser);
                                if (accessUser != null)
                                {
                                    string sPass = "";

                                    sPass = (string) this.GetControlValue("ebPassword");
                                    accessUser.UserName = supervisorApproval.Supervisor.UserName;

                                    accessUser.Load();

                                    bool bMatch = true;

                                    // ComparePassword reports the match through bMatch. A failing
                                    // compare result also blocks the refund, because it is added
                                    // into res.
                                    res += accessUser.ComparePassword(sPass,ref bMatch);

                                    if (res.IsSuccess && !bMatch)
                                    {
                                        SetValidationMessage("ebPassword", "Invalid Password");
                                        bRefund = false;
                                    }
                                }
                            }
                        }
                    }
                    // The refund runs only when every check leaves res successful and bRefund
                    // true.
                    if (res.IsSuccess)
                    {
                        if (bRefund)
                        {
                            res = PerformTheRefund(supervisorApproval);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Handles performing the refund itself, is called from other functions when all required validations are completed.
        /// </summary>
        /// <param name="supervisorApproval"></param>
        /// <returns>Results of the attempted refund</returns>
        private Result PerformTheRefund(ISupervisorApproval supervisorApproval)
        {
            Result res = Result.Success;
            IPlanningApplication planning = (IPlanningApplication) CompList.GetByID(m_Plan);
            IFeeTransaction feeTransaction = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
            Welririx.CDR.IFee fee = (Welririx.CDR.IFee) CompList.GetByID(m_Fee);

            IApplicant applicant = (IApplicant) Welririx.Core.ServerApplication.NewComponent(Applicant.SClassName(), null, CurrentUser);

            IRefundTransaction refund = (IRefundTransaction) Welririx.Core.ServerApplication.NewComponent(RefundTransaction.SClassName(), null, CurrentUser); 

            // Links the fee transaction and supervisor approval to the loaded application, then
            // sets the applicant from the key chosen on the applicant page. RefundOverpayments
            // fills in the refund through its ref argument.
            feeTransaction.Application.ApplicationKey = planning.Application.ApplicationKey;
            supervisorApproval.PlanningApplication = planning;
            applicant.ApplicantKey = (int)this.GetStateValue(m_ApplicantKey);

            res = planning.RefundOverpayments(ref refund, applicant, feeTransaction, supervisorApproval);

            if (res.IsSuccess)
            {
                // The license test decides what is saved here; the receipt uses the same test to
                // read the value back as a string or an int.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    this.SaveStateValue(m_SaveRefundKey, planning.Application.RefundKeysBilling);
                else
                    this.SaveStateValue(m_SaveRefundKey, refund.RefundTransactionNumber);

                // Only a successful refund moves on to the receipt page, pushed in the usual
                // order.
                SetViewPage(PagePath + "/PlanFeeRefundOverpaymentReceipt.aspx");
                AddCurrentPage("PlanFeeRefundOverpaymentReceipt.aspx");
            }
            // if error because no line item or if no default adjustment defined
            // cancel out of the fee refund wizard
            else if(res.Code == 8985989 || res.Code == 8985990 || res.Code == 6442001 || res.Code == 6441002 || res.Code == 6442000
                || res.Code == 2473970 || res.Code == 2473971)
            {
                
                // Each listed code gets its own suffix naming the missing setup, and the message
                // box result replaces the refund failure. Codes not listed are returned unchanged
                // with no message.
                string sMessage = "Overpayment approval not allowed";
                switch (res.Code)
                {
                    case 8985989:
                        sMessage = sMessage + " - No line item setup associated.";
                        break;
                    case 8985990:
                        sMessage = sMessage + " - No bill type defined.";
                        break;
                    case 6442001:
                        sMessage = sMessage + " - Approval level not set.";
                        break;
                    case 6441002:
                        sMessage = sMessage + " - No Approval level.";
                        break;
                    case 6442000:
                        sMessage = sMessage + " - Approval amounts are all zero.";
                        break;
                    case 2473970:
                        sMessage = sMessage + " - Approval setup not defined.";
                        break;
                    case 2473971:
                        sMessage = sMessage + " - No default adjustment setup.";
                        break;
                }
                res = OpenMessageBox(sMessage);
            }
            return res;
        }
        #endregion

        #region Retrieving data from the applicant selector
        /// <summary>
        /// Retrieves the selected applicant from the grid in the Applicant Selector
        /// </summary>
        /// <returns>Result of Grid integrity</returns>
        private Result GetSelectedApplicant()
        {
            Result res = Result.Success;
            string sGridControl = "gApplicants";
            
            if (sGridControl != null)
            {
                GridState gs = GetControlValue(sGridControl) as GridState;
                if (gs != null)
                {
                    // Only selected rows are read; with none selected, the else branch reports it.
                    if (gs.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow r in gs.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in r.Cells)
                            {
                                // Every cell bound to ApplicantKey in every selected row is read,
                                // so with several rows selected the last one read wins.
                                // Int32.Parse throws on a value that is not numeric.
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo(m_ApplicantKey) == 0)
                                {
                                    int iKey;
                                    iKey = Int32.Parse(cell.Value.ToString());
                                    this.SaveStateValue(m_ApplicantKey, iKey);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no selection, the key returns to the default 1 and NoDataFound
                        // keeps OnRefundOverpaymentApplicantNext from moving on.
                        OpenMessageBox("There is no selected applicant");
                        this.SaveStateValue(m_ApplicantKey, 1);
                        res = Welririx.Core.Result.NoDataFound;
                    }
                }
            }
            return res;
        }
        #endregion
    }  
}
