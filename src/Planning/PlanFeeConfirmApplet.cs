namespace Welririx.CDR.Planning
{
	using System;
	using System.Collections;
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR;

	/// <summary>
	/// PlanFeeConfirmApplet
	/// </summary>
	public class PlanFeeConfirmApplet : ChildVisualApplet
	{
		// component objects
		private const string m_Plan = "PlanningApplication";
		private const string m_FeePayment = "FeePayment";
		private const string m_PageNav = "PageNav";
        private const string m_PaymentKey = "PaymentKey";
        private const string m_ConfirmAmtID = "ConfirmAmtID";

		/// <summary>
		/// Initializes a new instance of PlanFeeConfirmApplet
		/// </summary>
		public PlanFeeConfirmApplet()
		{
		}

        /// <summary>
		/// Called during Open() to perform specific state retrieval tasks.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result RetrieveStateSettings()
		{
			Result eRes = base.RetrieveStateSettings();
			return eRes;
		}

        /// <summary>
		/// Executes specific state save tasks
		/// </summary>
		/// <param name="final">true if final exiting save</param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);

		}

		/// <summary>
		/// Executes specific clean up tasks stored within this applet's state.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_PageNav);
			ClearStateValue(m_PaymentKey);
			ClearStateValue(m_ConfirmAmtID);
		}

		#region Applet Override

		/// <summary>
		/// SetDefaultValues
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result eRes = Result.Success;
			try
			{
				// A fresh stack per applet session. Pages are pushed on navigation and popped by
				// OnFeeConfirmPrevious.
				Stack PageStack = new Stack();
				if (PageStack != null)
				{
					SaveStateValue(m_PageNav, PageStack);
				}
                eRes = base.SetDefaultValues();
				if ( CompList != null )
				{
					CompList.Clear( );
				}
				// CompList was just cleared, so the FeePayment lookup below finds nothing and a
				// new component is created here.
				CompList.Add ( NewComponent( "Welririx.CDR.Planning.PlanningApplication", Context.CurrentUser ), m_Plan );
				IFeePayment objFeePayment;
				if (CompList.GetByID(m_FeePayment) == null)
				{
					objFeePayment = (IFeePayment) Welririx.Core.ServerApplication.NewComponent ("Welririx.CDR.FeePayment", null, this.CurrentUser);
					if (objFeePayment != null)
					{
						CompList.Add (objFeePayment, m_FeePayment); 
					}
				}

			}
			catch ( Exception exc )
			{
				OpenErrorBox ( exc );
			}

			return eRes;
		}

		/// <summary>
		/// GetMainBusObjPageCollection
		/// </summary>
		/// <param name="BusObjColl">BusObjPageCollection</param>
		/// <returns>Result</returns>
		public override Result GetMainBusObjPageCollection (out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();

			BusObjColl.Add (new BusObjPageItem("PlanFeeConfirmGrid.aspx", ComponentName.PLANNING_APPLICATION, m_Plan));
			BusObjColl.Add (new BusObjPageItem("PlanFeeConfirmDetail.aspx", ComponentName.PLANNING_APPLICATION, m_FeePayment));

			return Result.Success;

		}

		/// <summary>
		/// Performs initial load from a restored state.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad( )
		{
			Result eRes = Result.Success;
			eRes += base.InitialLoad();
			if (eRes.IsSuccess)
			{
				// Dispatches on the page at the top of the navigation stack. Any other page name
				// loads nothing and returns the base result.
				string sCurPage = GetCurrentPage();
				if (sCurPage.CompareTo("PlanFeeConfirmGrid.aspx") == 0)
				{
					eRes = LoadFeePayments();
				}
				else if (sCurPage.CompareTo("PlanFeeConfirmDetail.aspx") == 0)
				{
					eRes = SetPaymentData(sCurPage);
				}
				else if (sCurPage.CompareTo("PlanFeeConfirmReceipt.aspx") == 0)
				{
					eRes = SetPaymentData(sCurPage);
				}
			}
			return eRes;
		}

		/// <summary>
		/// Inits the view.
		/// </summary>
		/// <param name="objKey">The obj key.</param>
		/// <returns>Result</returns>
		public override Result InitView ( object objKey )
		{
			Result eRes = Result.Success;
			try
			{
				// objKey must be a boxed int. Any exception here, including a bad cast or a failed
				// load, is shown through OpenErrorBox.
				int nkey = (int) objKey;
				IPlanningApplication objPlan = (IPlanningApplication) CompList.GetByID( m_Plan );
				objPlan.PlanningApplicationKey = nkey;

				eRes = objPlan.LoadByKey( );

				if ( eRes.IsSuccess )
				{
					// The grid page is pushed after the window opens, so InitialLoad finds it at
					// the top of the stack.
					eRes = OpenWindow( PagePath + "/PlanFeeConfirmGrid.aspx", 800, 636 );
					AddCurrentPage ("PlanFeeConfirmGrid.aspx");
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox ( exc );
			}
			return eRes;
		}

		/// <summary>
		/// For Payment Confirmation stack - add a page to the current stack
		/// </summary>
		/// <param name="sCurrentPageUrl"></param>
		private void AddCurrentPage(string sCurrentPageUrl)
		{
			Stack PageNav = (Stack)GetStateValue(m_PageNav);
			if (PageNav != null)
			{
				PageNav.Push (sCurrentPageUrl);
			}
		}

		/// <summary>
		/// For Payment Confirmation stack - get the previous page
		/// </summary>
		/// <returns></returns>
		private string GetPreviousPage()
		{
			string sPrevPage = "";
			Stack PageNav = (Stack)GetStateValue(m_PageNav);
			if (PageNav != null)
			{
				// Removes the current page, then returns the one beneath it without removing it,
				// so that page becomes current.
				PageNav.Pop();
				sPrevPage = (string)PageNav.Peek();
			}
			return sPrevPage;
		}

		/// <summary>
		/// Get the current page
		/// </summary>
		/// <returns></returns>
		private string GetCurrentPage()
		{
			string sCurPage = "";
			Stack PageNav = (Stack)GetStateValue(m_PageNav);
			if (PageNav != null)
			{
				sCurPage = (string)PageNav.Peek();
			}
			return sCurPage;
		}

		/// <summary>
		/// Clears the components and closes the view
		/// </summary>
		/// <returns></returns>
		public Result OnFeeConfirmClose()
		{
			// Components are released before closing, so a reopened view starts from
			// SetDefaultValues.
			CompList.Clear();
			return CloseView(true);
		}

		/// <summary>
		/// For the previous button - view the last page from the stack
		/// </summary>
		public void OnFeeConfirmPrevious()
		{
			string sPageName = "";
			string sPageUrl = "";
			sPageName = GetPreviousPage();

			// Navigation happens only when a previous page name was found.
			if (sPageName.Length > 0)
			{
				sPageUrl = PagePath + "/" + sPageName;
				SetViewPage(sPageUrl);
			}

		}

		/// <summary>
		/// Moves from the grid to the detail page of the selected payment
		/// </summary>
		/// <returns></returns>
		public Result OnFeeConfirmGridNext()
		{
			Result eRes = Result.Success;
			eRes = GetSelectedFeePayment();
			// Only NoDataFound keeps the user on the grid. Any other result still moves on to the
			// detail page.
			if (eRes.Code != Result.NoDataFound.Code)
			{
				SetViewPage( PagePath + "/PlanFeeConfirmDetail.aspx");
				AddCurrentPage ("PlanFeeConfirmDetail.aspx");
			}
			return eRes;
		}

		/// <summary>
		/// Compute the total amount and check again payment amount
		/// </summary>
		/// <returns></returns>
		public bool CalculateAmountConfirmed()
		{
			bool bCalculate = true;
			IFeePayment objFeePayment = (IFeePayment) CompList.GetByID(m_FeePayment);
			if (objFeePayment != null)
			{
				decimal dmAmt = 0.0m;
				decimal dmConfirmAmt = 0.0m;
				string sConfirmAmtID = (string)GetStateValue (m_ConfirmAmtID);
				// The stored ID is the bare client ID saved by SetPaymentData. It has to be
				// matched against the decorated keys in VContext.ControlValues before
				// GetControlValue can find the entered amount.
				string sDecID = GetDecoratedID(sConfirmAmtID);
					
				object objAmt = GetControlValue(sDecID);
				if (objAmt != null)
				{
					dmAmt = (decimal)objAmt;
				}
				// Accepts the entered amount only if the running total stays within the payment.
				// Example: PaymentAmount 100, AmountConfirmed 60. Entering 30 gives 90, which is
				// accepted and stored. Entering 50 gives 110, which is rejected and leaves
				// AmountConfirmed at 60.
				dmConfirmAmt = objFeePayment.AmountConfirmed + dmAmt;
				if (dmConfirmAmt <= objFeePayment.PaymentAmount)
				{
                    objFeePayment.AmountConfirmed += dmAmt;
				}
				else
				{
					bCalculate = false;
					OpenMessageBox ( "Invalid Confirmed Amount - The total confirmed amount is greater than the payment amount" );
				}
			}
			return bCalculate;
		}

		/// <summary>
		/// OnFeePaymentConfirm 
		/// </summary>
		/// <returns></returns>
		public Result OnFeePaymentConfirm()
		{
			bool bCalculate = true;
			Result eRes = Result.Success;
			IPlanningApplication objPlan = (IPlanningApplication) CompList.GetByID (m_Plan);
			IFeePayment objFeePayment = (IFeePayment) CompList.GetByID (m_FeePayment);
			if (objPlan != null && objFeePayment != null)
			{
				// CalculateAmountConfirmed has already added the entered amount to AmountConfirmed
				// before ConfirmPayment sees the component. The second check repeats the limit on
				// that updated total.
				bCalculate = CalculateAmountConfirmed() ;
				if (bCalculate && objFeePayment.AmountConfirmed <= objFeePayment.PaymentAmount)
				{
					eRes = objPlan.ConfirmPayment (objFeePayment);
					if (eRes.IsSuccess)
					{
						SetViewPage(base.PagePath + "/PlanFeeConfirmReceipt.aspx");
						AddCurrentPage ("PlanFeeConfirmReceipt.aspx");
					}
				}
			}
			return eRes;
		}

		/// <summary>
		/// Returns the VContext context value associated with the input ID.
		/// Typically, client-side controls are inside user controls in simple or
		/// composite view and thus require the decorated id at the time of binding.
		/// 
		/// Reference: VContext.AddControlValue
		/// </summary>
		/// <param name="sID">The control id used to locate the control value.</param>
		/// <returns>The Id of the control; empty string if none was found.</returns>
		private string GetDecoratedID ( string sID )
		{
			// to properly perform retrieval we need to identify the
			// id that was used to store the value.
			// GetControlValue uses APPLET_COMPLETE_PATH + "-" + id
			// but might want to store object under special id (like Client IDs)
			// hence, we need to decorate the id to correct object

			string strID = "";
			string strText = "";
			if ( sID != null )
			{
				// Returns the first key that ends with sID, in the dictionary's enumeration order.
				// It returns an empty string when sID is null or no key matches.
				IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
				if ( enumerator != null )
				{
					while( enumerator.MoveNext() )
					{
						strText = enumerator.Key.ToString();
						if ( strText.EndsWith( sID ) )
						{
							strID = strText;
							break;
						}
					}
				}
			}
			return strID;
		}

		/// <summary>
		/// Get the PaymentKey from the control of the user-selected row, and loads the data
		/// </summary>
		/// <returns>Result</returns>
		private Result GetSelectedFeePayment()
		{
			Result eRes = Result.Success;
			string strID = "gFeeConfirmGrid";
			if (strID != null)
			{
				Welririx.UI.Web.Controls.GridState gState = GetControlValue(strID) as Welririx.UI.Web.Controls.GridState;
				if (gState != null)
				{
					if (gState.SelectedRows.Count > 0) 
					{
						int nPaymentKey;
						// With several selected rows, the PaymentKey cell of the last row
						// processed wins. int.Parse throws if the cell value is not numeric.
						foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gState.SelectedRows)
						{
							foreach (Welririx.UI.Web.Controls.GridState.GridCell gCell in gRow.Cells)
							{
								if (gCell.Column.ID != null && gCell.Column.Bind.CompareTo("FeePayment.PaymentKey") == 0)
								{
									nPaymentKey = int.Parse (gCell.Value.ToString() );
									SaveStateValue(m_PaymentKey, nPaymentKey);
								}
							}
						}
					}
					else
					{
						OpenMessageBox ( "There is no selected payment" );
						// Stores 1 as the "no payment" marker, which SetPaymentData skips because
						// it only loads keys above 1.
						SaveStateValue(m_PaymentKey, 1);
						eRes = Result.NoDataFound;
					}
				}
			}
			return eRes;
		}

		/// <summary>
		/// Load the Fee Payment Grid data
		/// </summary>
		/// <param name="dsFeePaymentData">The dataSetPager stream</param>
		/// <returns>Result</returns>
		private Result LoadFeePaymentData ( DataSetPager dsFeePaymentData)
		{
			Result eRes = Result.Success;
			string strID = "gFeeConfirmGrid";
			if ( strID != null )
			{
				GridState gFeeState = (GridState) GetControlValue(strID);
				// Only the first table of the pager is shown. An empty data set leaves the grid
				// untouched.
				if (dsFeePaymentData.Tables.Count > 0)
				{
					DataTablePager dtRes = dsFeePaymentData.Tables[0];
					if (gFeeState != null)
					{
						gFeeState.AddData(dtRes);
					}
					else if (gFeeState == null)
					{
						Grid gFee = (Grid) FindControl( strID );
						if ( gFee != null )
						{
							gFee.AddData( dtRes );
						}
					}
				}
			}
			return eRes;
		}

		/// <summary>
		/// Load the Fee Payment Data
		/// </summary>
		/// <returns>Result</returns>
		private Result LoadFeePayments()
		{
			Result eRes = Result.Success;
			DataSetPager dsFeePayments;
			IPlanningApplication objPlan = (IPlanningApplication) CompList.GetByID(m_Plan);
			// Fee payments are only fetched when the plan has an application key above 1.
			if (objPlan != null && objPlan.Application.ApplicationKey > 1)
			{
				eRes = objPlan.Application.GetAwaitingFeePayments(out dsFeePayments, CDRProductFamily.Planning );
				if (eRes.IsSuccess)
				{
					eRes = LoadFeePaymentData(dsFeePayments);
				}
			}

			return eRes;
		}

		/// <summary>
		/// To load component data into the textboxes
		/// </summary>
		/// <param name="sCurPage">the current page name</param>
		/// <returns>Result</returns>
		private Result SetPaymentData (string sCurPage )
		{		
			Result eRes = Result.Success;
			IFeePayment objFeePayment = (IFeePayment) CompList.GetByID (m_FeePayment);
			if (objFeePayment  != null)
			{
				// Clear resets the component before loading, so values from a previously viewed
				// payment do not carry over.
				objFeePayment.Clear();
				int nPaymentKey = (int) GetStateValue (m_PaymentKey);
                // Keys of 1 or below are treated as "no payment". GetSelectedFeePayment stores 1
                // when nothing is selected, so no load or view swap happens then.
                if (nPaymentKey > 1)
                {
                    objFeePayment.PaymentKey = nPaymentKey;
                    eRes = objFeePayment.LoadByKey();
                    if (eRes.IsSuccess)
                    {
                        // The same component drives the detail page (confirm-amount entry) and the
                        // receipt page (customer, address and fees paid).
                        if (sCurPage.CompareTo("PlanFeeConfirmDetail.aspx") == 0)
                        {
                            // swap 2nd level user control for cash
                            if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Cash)
                            {
                                // The control swapped into uccFeePaymentSwap depends on the
                                // payment method. Credit and debit cards share one control. Other
                                // methods leave the placeholder unchanged.
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmDetailCash.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for check
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Check)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmDetailCheck.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for credit
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.CreditCard ||
                                     objFeePayment.PaymentMethod == ApplicationPaymentMethod.DebitCard)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmDetailCreditDebit.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for miscellaneous
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Miscellaneous)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmDetailMisc.ascx");
                                PerformToWindow = true;
                            }

                            // The box is prefilled with the amount still to confirm. Example:
                            // PaymentAmount 100, AmountConfirmed 60 prefills 40. When nothing
                            // remains, the box is left unset and no new ConfirmAmtID is stored.
                            decimal dmConfirmAmt = objFeePayment.PaymentAmount - objFeePayment.AmountConfirmed;
                            if (dmConfirmAmt != 0.0m)
                            {
                                string confirmAmtID = "ebConfirmAmt";
                                EditBox ebConfirmAmt = (EditBox) FindControl(confirmAmtID);
                                if (ebConfirmAmt != null)
                                {
                                    ebConfirmAmt.Text = dmConfirmAmt.ToString();
                                    // The control's client ID is kept so CalculateAmountConfirmed
                                    // can find the posted value on the next round trip.
                                    SaveStateValue(m_ConfirmAmtID, ebConfirmAmt.ClientID.ToString());
                                }
                            }
                        }
                        else
                        {
                            // people
                            string sCustomer = "";
                            string sAddress = "";

                            // swap 2nd level user control for cash
                            if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Cash)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmReceiptCash.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for check
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Check)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmReceiptCheck.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for credit
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.CreditCard ||
                                     objFeePayment.PaymentMethod == ApplicationPaymentMethod.DebitCard)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmReceiptCreditDebit.ascx");
                                PerformToWindow = true;
                            }
                                // swap 2nd level user control for miscellaneous
                            else if (objFeePayment.PaymentMethod == ApplicationPaymentMethod.Miscellaneous)
                            {
                                SwapView("uccFeePaymentSwap", PagePath + "/PlanFeeConfirmReceiptMisc.ascx");
                                PerformToWindow = true;
                            }

                            // The customer and address stay empty if the contact fails to load.
                            // That failure becomes the result unless LoadFeesGrid runs afterwards
                            // and overwrites it.
                            eRes = objFeePayment.Contact.LoadByKey();
                            if (eRes.IsSuccess)
                            {
                                sCustomer = objFeePayment.Contact.Identity.FirstName.ToString() + " ";
                                if (objFeePayment.Contact.Identity.MiddleName.Length > 0)
                                {
                                    // A middle name is shown as an initial-style token followed by
                                    // ". ". Example: "Ann", "B", "Cole" gives "Ann B. Cole".
                                    sCustomer = sCustomer + objFeePayment.Contact.Identity.MiddleName.ToString() + ". ";
                                }
                                sCustomer += objFeePayment.Contact.Identity.LastName.ToString();
                                // Each address line is followed by a newline only when it is
                                // non-empty. City, state and postal code go on the last line as
                                // "City State,  PostalCode".
                                sAddress += objFeePayment.Contact.AddressLine1.ToString();
                                if (objFeePayment.Contact.AddressLine1.Length > 0)
                                {
                                    sAddress += "\n";
                                }
                                sAddress += objFeePayment.Contact.AddressLine2.ToString();
                                if (objFeePayment.Contact.AddressLine2.Length > 0)
                                {
                                    sAddress += "\n";
                                }
                                sAddress = sAddress + objFeePayment.Contact.City.ToString() + " ";
                                if (objFeePayment.Contact.State.Length > 0)
                                {
                                    sAddress = sAddress + objFeePayment.Contact.State.ToString() + ",  ";
                                }
                                sAddress += objFeePayment.Contact.PostalCode.ToString();
                            }

                            EditBox eb = (EditBox) FindControl("ebConfirmAmt");
                            if (eb != null)
                            {
                                // The receipt is read-only, so the confirm-amount box is hidden.
                                eb.Visible = false;
                            }

                            Label lb = (Label) FindControl("lbCustomer");
                            if (lb != null && sCustomer.Length > 0)
                            {
                                lb.Text = sCustomer + "\n";
                            }

                            Label lbAddr = (Label) FindControl("lbAddr");
                            if (lbAddr != null)
                            {
                                lbAddr.Text = sAddress;
                            }

                            // receipt - fees paid
                            eRes = LoadFeesGrid();
                        }
                    }
                }
			}
			return eRes;
		}

		/// <summary>
		/// Load the Fees Paid grid program
		/// </summary>
		/// <returns>Result</returns>
		private Result LoadFeesGrid()
		{
			Result eRes = Result.Success;
			string strID = "gFeesPaid";
			if ( strID != null )
			{
				DataSet dsFees;
				IFeePayment objFeePayment = (IFeePayment) CompList.GetByID (m_FeePayment);
				if (objFeePayment != null)
				{
					objFeePayment.GetFeesPaidByPaymentKey(out dsFees);
					GridState gFeeState = (GridState) GetControlValue(strID);
					if (dsFees.Tables.Count > 0)
					{
						DataTable dtTemp = new DataTable();
						SetupFeesGridData (dtTemp);
						int nFeeKey = 0;
						string sFeeDesc = "";
						string sBudgetNo = "";
						decimal dmAmt = 0.0m;

						foreach(DataRow dr in dsFees.Tables[0].Rows)
						{
							nFeeKey = 0;
							sFeeDesc = "";
							sBudgetNo = "";
							dmAmt = 0.0m;

							// Column positions must match the order created in SetupFeesGridData:
							// key, description, budget number, amount. DBNull cells fall back to 0
							// or an empty string.
							if (dr[0] != System.DBNull.Value)
							{
								nFeeKey = (int) (objFeePayment.GetProvider().GetInt (dr[0]));
							}
							if (dr[1] != System.DBNull.Value)
							{
								sFeeDesc = (string)dr[1];
							}
							if (dr[2] != System.DBNull.Value)
							{
								sBudgetNo = (string)dr[2];
							}
							if (dr[3] != System.DBNull.Value)
							{
								dmAmt = (decimal)dr[3];
							}
							FillFeesData (nFeeKey, sFeeDesc, sBudgetNo, dmAmt, dtTemp);
						}
							
						if (gFeeState != null)
						{
							// The fees-paid data goes to the grid state when there is one, and
							// otherwise straight to the grid control.
							gFeeState.AddData(dtTemp, false);
						}
						else if (gFeeState == null)
						{
							Grid gFees = (Grid) FindControl( strID );
							if ( gFees != null )
							{
								gFees.AddData( dtTemp, false );
							}
						}
					}
				}
			}
			return eRes;
		}

		/// <summary>
		/// SetupFeesGridData
		/// </summary>
		/// <param name="TempTable">DataTable</param>
		private void SetupFeesGridData(DataTable TempTable)
		{
			// Column names and order must line up with the values passed by FillFeesData.
			TempTable.Columns.Add("gcFeeKey", typeof(int));
			TempTable.Columns.Add("gcFeeDesc", typeof(string));
			TempTable.Columns.Add("gcBudgetNo", typeof(string));
			TempTable.Columns.Add("gcPaymentAmt", typeof(decimal));
		}

		/// <summary>
		/// FillFeesData
		/// </summary>
		/// <param name="nFeeKey"></param>
		/// <param name="sFeeDesc"></param>
		/// <param name="sBgtNo"></param>
		/// <param name="dmAmt"></param>
		/// <param name="TempTable"></param>
		private void FillFeesData (int nFeeKey, string sFeeDesc, string sBgtNo, decimal dmAmt, DataTable TempTable)
		{
			// Amounts are shown without sign. Example: -25.00 displays as 25.00.
			TempTable.Rows.Add(new object[]{nFeeKey, sFeeDesc, sBgtNo, Math.Abs(dmAmt) });
		}

		#endregion

	}
}
