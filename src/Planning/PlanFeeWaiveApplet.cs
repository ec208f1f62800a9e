namespace Welririx.CDR.Planning
{
    using System;
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Types;
    using Welririx.Core.Security;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.Billing;
    using Welririx.CDR;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using System.Web.UI;

    public class PlanFeeWaiveApplet : ChildVisualApplet
    {
        private const string m_Plan = "PlanningApplication";
        /// <summary>
        /// This total is only valid after GetSelectedFees has run in the current request. It is
        /// written to state on save.
        /// </summary>
        private decimal m_TotalSelectedFees = 0.0M;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlanFeeWaiveApplet()
        { }

        private const string ISHIDEINAPPLCHECKBOXVISIBLE_STATEVALUEID = "IsHideInApplicationVisible";
        /// <summary>
        /// IsHideInApplicationVisible is stored in the page state
        /// </summary>
        public bool IsHideInApplCheckBoxVisible
        {
            get
            {
                // A missing state value reads as false, so the checkbox counts as hidden until
                // InitialLoad sets it.
                return GetStateValue(ISHIDEINAPPLCHECKBOXVISIBLE_STATEVALUEID) != null && GetStateValue<bool>(ISHIDEINAPPLCHECKBOXVISIBLE_STATEVALUEID);
            }
            set
            {
                SaveStateValue(ISHIDEINAPPLCHECKBOXVISIBLE_STATEVALUEID, value);
            }
        }

        /// <summary>
        /// RetrieveStateSettings. 
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();
            return res;
        }
        /// <summary>
        /// SaveStateSettings. There may be additional state settings that need to
        /// be specified.
        /// </summary>
        /// <param name="final">bool: Does this represent the last time that the page state will
        /// be saved.</param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            SaveStateValue("TotalSelectedFees", m_TotalSelectedFees);
        }
        /// <summary>
        /// CleanUpStateSettings. This is where you'd specify that certain values
        /// in the page state are reset. 
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("TotalSelectedFees");
            ClearStateValue("TotalID");
            ClearStateValue(ISHIDEINAPPLCHECKBOXVISIBLE_STATEVALUEID);
        }
        /// <summary>
        /// Sets the default values or properties of the applet and its
        /// components
        /// </summary>
        /// <returns>Returns the Result enumeration</returns>
        protected override Result SetDefaultValues()
        {   
            Result res = Result.Success;
            try
            {   
                res = base.SetDefaultValues();
                if (CompList != null)
                { CompList.Clear(); }
                CompList.Add(NewComponent("Welririx.CDR.Planning.PlanningApplication", Context.CurrentUser), m_Plan);
            }
            catch (Exception ex)
            { 
                OpenErrorBox(ex);
            }    
            return res; 
        } 
        /// <summary>
        /// Returns a BobjPageCollection to Applet that opens all the required views for
        /// this Applet.
        /// </summary>
        /// <param name="BusObjColl">BusObjPageCollection: The Bus Object page collection to be 
        /// returned to the calling Applet</param>
        /// <returns>Returns the success of the method (Result)</returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("PlanFeeWaiveGrid.aspx", 
                "Welririx.CDR.Planning.PlanningApplication", m_Plan));
            return Result.Success;
        }
        /// <summary>
        /// Actions to be performed on initial load of the applet 
        /// </summary>
        /// <returns>Returns the success of the method (Result)</returns>
        protected override Result InitialLoad()
        {  
            Result res = Result.Success;            
            res += base.InitialLoad();
            if (res.IsSuccess)
            {
                res = LoadWaivableFees();
                // Without the CDR Billing license, the penalty button is hidden and the unpaid
                // penalty column is removed from the grid.
                if (!CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    NavigationBar nbPlanFeeWaive = this.FindControl<NavigationBar>("nbPlanFeeWaive");
                    if (nbPlanFeeWaive != null)
                    {
                        // The button is only looked up when the navigation bar is present on the
                        // page.
                        Button btnWaivePenalty = this.FindControl<Button>("btnWaivePenalty");
                        if (btnWaivePenalty != null)
                        {
                            btnWaivePenalty.Visible = false;
                        }
                    }
                    Grid gFees = this.FindControl<Grid>("gFeeWaiveGrid");
                    GridState feeGridState = null;
                    // When the Grid control is not present, its state is found by a control ID
                    // containing the grid name.
                    if (gFees == null)
                    {
                        feeGridState = this.GetControlValueContaining("gFeeWaiveGrid") as GridState;
                    }
                    else
                    {
                        feeGridState = gFees.State;
                    }
                    if (feeGridState != null)
                    {
                        GridColumn totalUnpaidPenaltyAmountColumn = null;
                        foreach (GridColumn gCol in feeGridState.Columns)
                        {
                            if (gCol.InternalColumnID == "TotalUnpaidPenaltyAmount")
                            {
                                totalUnpaidPenaltyAmountColumn = gCol;
                                break;
                            }
                        }
                        // The column is removed after the loop ends, because removing it inside
                        // the foreach would break the enumeration.
                        if (totalUnpaidPenaltyAmountColumn != null)
                        {
                            feeGridState.Columns.Remove(totalUnpaidPenaltyAmountColumn);
                        }
                    }
                }
                IPlanningApplication plan = CompList.GetById<IPlanningApplication>(m_Plan);
                if (plan != null)
                {
                    // The check box is only visible for specific users
                    String[] planningApplicationTypeAppletPermissions = new String[] { "CDR", "Planning", "Application Types", plan.ApplicationType.ApplicationType, "Application", "View Application", "View Fees", "Hide Fees" };
                    String[] planningApplicationStatusPermissions = new String[] { "CDR", "Planning", "Status Codes", "Application", "View Application", "View Fees", "Hide Fees", "Status", plan.PlanApplicationStatus.Code };
                    Boolean visible = CurrentUser.HasAccess(planningApplicationTypeAppletPermissions) && CurrentUser.HasAccess(planningApplicationStatusPermissions);
                    CheckBox cbHideInApplication = this.FindControl<CheckBox>("cbHideInApplication");
                    if (cbHideInApplication != null)
                    {
                        cbHideInApplication.Visible = visible;
                    }
                    // Visibility is kept in state so that OnFeeWaive reads the checkbox only when
                    // the user could see it.
                    IsHideInApplCheckBoxVisible = visible;
                }
            }
            return res; 
        }   
        /// <summary>
        /// <B>Method type:</B> Main Child<BR></BR>
        /// <HR></HR>
        /// Method used to launch and perform waive Fee
        /// </summary>
        /// <param name="objKey">The primary key.</param>
        /// <returns>Returns the success of the method (Result)</returns>
		public override Result InitView(object objKey)
		{            
            Result res = Result.Success;
            try
            {   
                int primaryKey = (int)objKey;    

                IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
                plan.PlanningApplicationKey = primaryKey;
                res = plan.LoadByKey();
                if (res.IsSuccess)
                {
                    res = OpenWindow(PagePath + "/PlanFeeWaiveGrid.aspx", 800, 636);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res; 
		}  
        /// <summary>
        /// <B>Method type:</B> Event Handler<BR></BR>
        /// <HR></HR>
        /// Method called after a fee has been selected and user clicks the 'Waive' button.
        /// </summary>
        public Result OnFeeSelect()
        {
            Result res = Result.Success;
            ArrayList alFeeKeys = new ArrayList();
            // The result is ignored. With no row selected, the key list stays empty and the total
            // keeps its current value.
            GetSelectedFees(alFeeKeys);

            String totalFeesCtrl = "ebTotalSelectedFees";

            this.SetControlValue(totalFeesCtrl, m_TotalSelectedFees);

            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                // The penalty button is enabled only when exactly one fee is selected and that fee
                // has an unpaid penalty above zero.
                if (alFeeKeys.Count == 1)
                {
                    bool enabled = false;
                    IFee fee = NewComponent<IFee>();
                    fee.ApplicationFeeKey = (int)alFeeKeys[0];
                    fee.LoadByKey();
                    if (fee.TotalUnpaidPenaltyAmount > 0.0M)
                    {
                        enabled = true;
                    }
                    res += Page.AddCommand(new CmdSetInternalButtonDisabled("btnWaivePenalty", !enabled));
                }
                else
                {
                    res += Page.AddCommand(new CmdSetInternalButtonDisabled("btnWaivePenalty", true));
                }
            }
            return res;
        }

        public Result OnFeeWaiveClose()
        {
            // Components are cleared before the view closes.
            CompList.Clear();
            return this.CloseView(true);
        }
        /// <summary>
        /// <B>Method type:</B> Event Handler<BR></BR>
        /// <HR></HR>
        /// Method called when the user clicks the Waive button. Waive fees that have a TotalUnpaidAmount greater than zero
        /// </summary>
        public Result OnFeeWaive()
        {
            Result res = Result.Success;
            String comment = null;
            if (this.ValidatePageControls())
            {
                IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
                if (plan != null)
                {
                    ArrayList alFeeKeys = new ArrayList();
                    if (alFeeKeys != null)
                    {
                        res = GetSelectedFees(alFeeKeys);
                        if (res.IsSuccess && res.Code != Result.NoDataFound.Code)
                        {
                            bool isHideInApplication = false;
                            // When the checkbox is hidden, fees are never hidden, whatever value
                            // was posted.
                            if (IsHideInApplCheckBoxVisible)
                            {
                                isHideInApplication = GetControlValueContaining<bool>("cbHideInApplication");
                            }
                            comment = (String)GetControlValue("ebWaiveComment");
                            res = plan.WaiveFees(alFeeKeys, comment, isHideInApplication);

                            if (res.IsSuccess)
                            {
                                // The view closes only after the fees were waived successfully.
                                res = this.OnFeeWaiveClose();
                            }
                        }
                        else if (res.Code == Result.NoDataFound.Code)
                        {
                            // Let the user know they must select something!
                            string message = string.Empty;
                            message = ServerApplication.Strings.LoadLocalString("NoSelectedFees", this);
                            this.OpenMessageBox(message);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// <B>Method type:</B> Event Handler<BR></BR>
        /// <HR></HR>
        /// Called by the NavBar Button Event for the control named  Waive Penalty
        /// This waives the unpaid penalty amount on a line item associated with the
        /// selected fee. 
        /// It only works if there are 1 fee selected. If more than one fee is selected
        /// the system behaves as it did previously - no penalty fees are waived. 
        /// </summary>
        public Result OnWaiveLineItemPenalty()
        {
            Result res = Result.Success;
            ArrayList alFeeKeys = new ArrayList();
            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                GetSelectedFees(alFeeKeys);
                if (alFeeKeys.Count == 1)
                {
                    IFee fee = NewComponent<IFee>();
                    fee.ApplicationFeeKey = (int)alFeeKeys[0];
                    fee.LoadByKey();
                    // A line item key of 1 or less means the fee has no line item, so there is no
                    // penalty to waive.
                    if (fee.LineItemKey > 1 && fee.TotalUnpaidPenaltyAmount > 0.0M)
                    {
                        ILineItem lineItem = NewComponent<ILineItem>();
                        lineItem.LineItemKey = fee.LineItemKey;
                        lineItem.LoadByKey();

                        res += CallChildApplet("Welririx.Billing.PenaltyRunWaivePenaltyApplet", 
                            new EventDelegate(OnWaiveLineItemPenaltyPopupClose), 
                            lineItem, PenaltyRunType.WaivePenalty, this.GetDateNowWithTime());
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// <B>Method type:</B> MODAL RETURN Event Handler <BR></BR>
        /// <HR></HR>
        /// Called by the WaivePenalty Event
        /// It will close this applet but only if the WaivePenalty applet returned 'true'
        /// which indicates that the Penalty was waived. .
        /// </summary>
        public Result OnWaiveLineItemPenaltyPopupClose(params object[] p_objParams)
        {
            Result res = Result.Success;
            if (p_objParams.Length > 0)
            {
                // Enum.Parse accepts a member name or a numeric string and throws
                // ArgumentException for anything else. Any result other than Apply closes this
                // applet.
                PenaltyRunType waiveValue = (PenaltyRunType)Enum.Parse(typeof(PenaltyRunType), p_objParams[0].ToString());
                if (waiveValue != PenaltyRunType.Apply)
                {
                    res += this.OnFeeWaiveClose();
                }
            }
            return res;
        }
        /// <summary>
        /// Fills the array up with primary keys from selected rows, also calculates variable for total.
        /// </summary>
        /// <param name="SelectedFeesList">the ArrayList</param>
        /// <returns>NoDataFound when no rows are selected, Success otherwise</returns>
        private Result GetSelectedFees(ArrayList SelectedFeesList)
        {
            Result res = Result.Success;
            String gridName = "gFeeWaiveGrid";
            if (gridName != null)
            {   
                GridState gsTempGridState = this.GetControlValue(gridName) as GridState;
                if (gsTempGridState != null)
                {
                    if (gsTempGridState.SelectedRows.Count > 0)
                    {
                        // The total and the list are reset only when rows are selected. Otherwise
                        // both keep their previous contents.
                        m_TotalSelectedFees = 0.0M;
                        SelectedFeesList.Clear();
                        foreach (GridState.GridRow gRow in gsTempGridState.SelectedRows)
                        {
                            // A row contributes only when this component could be created.
                            IFee feeWaived = (IFee)ServerApplication.NewComponent(
                                "Welririx.CDR.Fee", null, CurrentUser);
                            foreach (GridState.GridCell gCell in gRow.Cells)
                            {
                                if (feeWaived != null && gCell.Column.ID != null)
                                {
                                    if (gCell.Column.Bind.CompareTo("Fee.ApplicationFeeKey") == 0)
                                    {
                                        // Keys are added in the order of the selected rows, one
                                        // per row that has a key column.
                                        SelectedFeesList.Add(int.Parse(gCell.Value.ToString()));
                                    }
                                    else if (gCell.Column.Bind.CompareTo("Fee.TotalAmount") == 0)
                                    {
                                        decimal feeAmountDue = 0.0M;
                                        // decimal.Parse uses the current culture and throws on an
                                        // empty or non-numeric cell. Selecting fees of 120.00 and
                                        // 35.50 gives a total of 155.50.
                                        feeAmountDue = decimal.Parse(gCell.Value.ToString());
                                        m_TotalSelectedFees = m_TotalSelectedFees + feeAmountDue;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        res = Result.NoDataFound;
                    }
                }
            }
            return res;
        }

        private Result LoadWaivableFeeData(DataSetPager dsFeeData)
        {
            Result res = Result.Success;
            String gridName = "gFeeWaiveGrid";
            // This applet tries the Grid control first and falls back to the stored grid state
            // only when the control is absent.
            Grid gFeeGrid = (Grid)this.FindControl(gridName);

            if (dsFeeData.Tables.Count > 0)
            {
                DataTablePager dtPager = dsFeeData.Tables[0];
                dtPager.AutoPage = false;
                if (gFeeGrid != null)
                {
                    if (res.IsSuccess)
                    {
                        gFeeGrid.AddData(dtPager);
                    }
                }
                else
                {
                    GridState feeGridState = (GridState)GetControlValue(gridName);
                    if (feeGridState != null && res.IsSuccess)
                    {
                        feeGridState.AddData(dtPager);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// <B>Method type:</B> Main Child<BR></BR>
        /// <HR></HR>
        /// Method used to load all data into the grid
        /// </summary>
        private Result LoadWaivableFees()
        {
            Result res = Result.Success;            
            DataSetPager dsFeeData;
            IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
            // A key of 1 or less means no application is loaded, so the grid is left empty.
            if (plan != null && plan.Application.ApplicationKey > 1)
            {
                res = plan.Application.GetWaivableFees(out dsFeeData,CDRProductFamily.Planning);
                if (res.IsSuccess)
                {
                    res = this.LoadWaivableFeeData(dsFeeData);
                }
            }
            return res;
        }
    }
}
