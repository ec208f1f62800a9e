using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.ConfigurationNew.Derived.CDR;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// A child applet used to refund fees for a selected planning application.
	/// 
	/// Consists of the following pages:
	///    PlanFeeRefundGrid
	///    PlanFeeRefundDetail
	///    PlanFeeRefundDetailNext
	///    PlanFeeRefundSupervisor
	///    PlanFeeRefundConfirmMessage
	/// </summary>
	public class PlanFeeRefundApplet : ChildVisualApplet
	{
		#region Local variables and literals

		// Names of the components used locally
		private const string m_Plan = "PlanningApplication";
		/// <summary>
		/// Ids under which the helper components are kept in CompList. Every lookup in this class
		/// uses these ids.
		/// </summary>
		private const string m_FeeTransaction = "FeeTransaction";
		private const string m_Fee = "Fee";
		private const string m_SupervisorApproval = "SupervisorApproval";
		private const string m_PageNav = "PageNav";

		#endregion

		#region Constructor(s)

		public PlanFeeRefundApplet()
		{
		}
		
		#endregion

		#region Applet overrides

		/// <summary>
		/// Retrieves the saved items from the State object before the view is initialized.
		/// </summary>
		/// <returns>The result of the operation</returns>
		protected override Result RetrieveStateSettings()
		{
			Result rReturn = base.RetrieveStateSettings();

			return rReturn;
		}
		
		/// <summary>
		/// Saves some information coming from an object in the State.
		/// </summary>
		/// <param name="final">Indicates if the State object is in its final state</param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}
		
		/// <summary>
		/// Clean up the items that are stored in the State object.
		/// Called when view is closed or with the call to PopAppletSettings().
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// The page history and the available refund amount are kept in State across postbacks.
			// Clearing them means a reopened applet starts with an empty history and no earlier
			// refund maximum.
			ClearStateValue(m_PageNav);
			ClearStateValue("AvailRefundAmt");
		}

		/// <summary>
		/// Performs any startup initialization and must be called by any overrides of the method.
		/// </summary>
		/// <returns>A Result object describing the result of the operation.</returns>
		protected override Result SetDefaultValues()
		{
			Result rReturn = Result.Success;

			try
			{
				// Every call replaces any saved history with an empty stack. Navigation pushes
				// pages onto it, and Previous pops from it.
				Stack stkPageNav = new Stack();		//allow unlmited view history visit

				if(stkPageNav != null)
					SaveStateValue(m_PageNav, stkPageNav);

				//base class's load
				rReturn = base.SetDefaultValues();

				if(this.CompList != null)
				{
					this.CompList.Clear();
				}

				//plan
				CompList.Add(NewComponent("Welririx.CDR.Planning.PlanningApplication", base.Context.CurrentUser), m_Plan);

                // Each helper is created only when no component with that id is in the list. A
                // null from NewComponent is skipped without error, but CheckValid and OnFeeRefund
                // then do nothing, because they need all four components.
                if (CompList.GetByID(m_FeeTransaction) == null)
                {
                    IFeeTransaction _feeTransaction = (IFeeTransaction)ServerApplication.NewComponent("Welririx.CDR.FeeTransaction", null, CurrentUser);
                    if (_feeTransaction != null)
                    {
                        CompList.Add(_feeTransaction, m_FeeTransaction);
                    }
                }

                if(CompList.GetByID(m_Fee) == null)
                {
                    IFee _fee = (IFee)ServerApplication.NewComponent("Welririx.CDR.Fee", null, CurrentUser);
                    if (_fee != null)
                    {
                        CompList.Add(_fee, m_Fee);
                    }
                }
                
                if(CompList.GetByID(m_SupervisorApproval) == null)
                {
                    ISupervisorApproval _SupervisorApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Planning.SupervisorApproval", null, CurrentUser);
                    if (_SupervisorApproval != null)
                    {
                        CompList.Add(_SupervisorApproval, m_SupervisorApproval);
                    }
                }
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}

			return rReturn;
		}

		/// <summary>
		/// Used by subclasses to set the collection of pages that should display 
		/// in the main view of the applet.
		/// </summary>
		/// <param name="BusObjColl">An out param to hold business object pages</param>
		/// <returns></returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();

			BusObjColl.Add(new BusObjPageItem("PlanFeeRefundGrid.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Plan));
			// The detail page is bound to the fee transaction component, not to the plan.
			BusObjColl.Add(new BusObjPageItem("PlanFeeRefundDetail.aspx", "Welririx.CDR.Planning.PlanningApplication", m_FeeTransaction));

			return Result.Success;
		}
		
		/// <summary>
		/// Loads any initial controls that are not in the plan object.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result rReturn = Result.Success;

			rReturn += base.InitialLoad();

			if(rReturn.IsSuccess)
			{
				// InitialLoad runs for every page of this applet, so the page on top of the
				// history stack decides which controls are filled.
				string sCurrentPage = this.GetCurrentPage();	

				if(sCurrentPage.CompareTo("PlanFeeRefundGrid.aspx") == 0)
				{
					rReturn = LoadPaidFees();

				}

				else if(sCurrentPage.CompareTo("PlanFeeRefundDetail.aspx") == 0 ||
						sCurrentPage.CompareTo("PlanFeeRefundDetailNext.aspx") == 0)
				{
					IFee _fee				= (IFee) CompList.GetByID(m_Fee);

					if(_fee != null)
					{				
						// The refund defaults to the at-cost paid total when that is non-zero, and
						// to the paid amount otherwise. For example, paid 120.00 with at-cost
						// 100.00 fills in 100.00.
						decimal dmAmount		= _fee.TotalPaidAmount;

						if(_fee.TotalPaidAtCost != 0.0M)
						{
							dmAmount = _fee.TotalPaidAtCost;
						}

						_fee.TotalAmount		= dmAmount;

						EditBox ebFeeAmountControl		= (EditBox) FindControl("ebFeeAmount");
						if (ebFeeAmountControl != null)
						{
							ebFeeAmountControl.Text			= dmAmount.ToString();
						}
					}
				}

				else if(sCurrentPage.CompareTo("PlanFeeRefundConfirmMessage.aspx") == 0)
				{
					decimal dmMaxAmt			= 0.0M;

					// CheckAvailRefundBalance saves this value before the confirm page opens. The
					// cast needs it to be present as a decimal.
					dmMaxAmt					= (decimal) this.GetStateValue("AvailRefundAmt");

					TextButton tbFeeRefundConfirmControl	= (TextButton) FindControl("tbFeeRefundConfirm");
					if (tbFeeRefundConfirmControl != null)
					{
						string sConfirmMsg					= "Discount fee(s) have been applied to this fee.  $" + dmMaxAmt + " can be refunded.\n  Continue?";
						tbFeeRefundConfirmControl.Text		= sConfirmMsg;
						tbFeeRefundConfirmControl.Font.Underline	= false;
					}
				}									
			}

			return rReturn;
		}

		/// <summary>
		/// Initializes the view.
		/// First Refund Fee Grid will display.
		/// </summary>
		/// <param name="objKey">The key used to initialize the view.</param>
		/// <returns>Operation result</returns>
		public override Result InitView(object objKey)
		{
			Result rReturn = Result.Success;

			try
			{	
				int iPlanningKey			= (int)objKey;

				IPlanningApplication _plan	= (IPlanningApplication) CompList.GetByID(m_Plan);
				_plan.PlanningApplicationKey	= iPlanningKey;
				rReturn						= _plan.LoadByKey();

				if (rReturn.IsSuccess)
				{
					rReturn					= OpenWindow(PagePath + "/" + "PlanFeeRefundGrid.aspx", 800, 636);
					// The grid page becomes the bottom of the history stack, so Previous can
					// always return to it.
					AddCurrentPage("PlanFeeRefundGrid.aspx");
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}

			return rReturn;
		}
		#endregion

		#region ChildVisualApplet overrides

		/// <summary>
		/// Adds a page into the stack
		/// </summary>
		/// <param name="sCurrentPageUrl"></param>
		private void AddCurrentPage(string sCurrentPageUrl)
		{
			Stack stkPageNav	= (Stack) this.GetStateValue(m_PageNav);

			if (stkPageNav != null)
			{
				stkPageNav.Push(sCurrentPageUrl);
			}
		}
		
		/// <summary>
		/// Gets the url of the previous page
		/// </summary>
		/// <returns></returns>
		private string GetPreviousPage()
		{
			string sPrevPageUrl = "";

			Stack stkPageNav	= (Stack) this.GetStateValue(m_PageNav);

			if (stkPageNav != null)
			{
				// Pop removes the current page, and Peek reads the one beneath it without removing
				// it, so that page becomes current. Both calls throw on an empty stack, so at
				// least two entries must be present.
				stkPageNav.Pop();

				sPrevPageUrl	= (string) stkPageNav.Peek();
			}

			return sPrevPageUrl;
		}

		/// <summary>
		/// Gets the url of the current page
		/// </summary>
		/// <returns></returns>
		private string GetCurrentPage()
		{
			string sCurPageUrl = "";

			Stack stkPageNav	= (Stack) this.GetStateValue(m_PageNav);

			if (stkPageNav != null)
			{
				// Peek throws on an empty stack. InitView pushes the grid page before any page of
				// this applet loads.
				sCurPageUrl	= (string) stkPageNav.Peek();
			}

			return sCurPageUrl;
		}

		/// <summary>
		/// The confirm popup's buttons close it and pass the user's choice to CheckValid as obj[0].
		/// </summary>
		public Result OnFeeRefundConfirmOK()
		{
			return base.CloseModalView("CheckValid", new object[] {true}); 
		}

		public Result OnFeeRefundConfirmCancel()
		{
			return base.CloseModalView("CheckValid", new object[] {false});
		}

		
		/// <summary>
		/// On true, the refund runs with the available balance as its amount, and OnFeeRefund's
		/// checks are not repeated. On false, the whole child view closes without a refund.
		/// </summary>
		public Result CheckValid(params object[] obj)
		{
			Result rReturn					= Result.Success;

			if(obj[0] != null)
			{
				if((bool)obj[0])
				{
					
					IPlanningApplication _plan = (IPlanningApplication) CompList.GetByID(m_Plan);
					IFeeTransaction _feeTransaction = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
					IFee _fee = (IFee)CompList.GetByID(m_Fee);
					ISupervisorApproval _supervisorApproval = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);

					if((_plan != null) && (_feeTransaction != null) && (_fee != null) && (_supervisorApproval != null))
					{
						_feeTransaction.Application.ApplicationKey	= _plan.Application.ApplicationKey;
						_supervisorApproval.PlanningApplication		= _plan;
						// The refund is capped at the available balance saved by
						// GetAvailRefundBalance, not at the amount the user entered.
						_fee.TotalAmount							= (decimal) this.GetStateValue("AvailRefundAmt");

						rReturn										= _plan.RefundFee(_fee,_feeTransaction,_supervisorApproval);
						if(rReturn.IsSuccess)
						{
							CloseView(true);
						}
					}
				}
				else
				{
					CloseView(true);
				}
			}

			return rReturn;
		}

		public void OnFeeRefundPrevious()
		{
			string sNextPage				= "";
			string sNextPageUrlPath			= "";

			sNextPage						= GetPreviousPage();
			if(sNextPage.Length > 0)
			{
				sNextPageUrlPath				= this.PagePath + "/" + sNextPage;
				SetViewPage(sNextPageUrlPath);
			}
		}

		/// <summary>
		/// Move on to the detail page when next button is clicked
		/// Before we do that, we need to know the fee that has been selected
		/// </summary>
		/// <returns></returns>
		public Result OnFeeRefundGridNext()
		{
			Result rReturn					= Result.Success;

			rReturn							= GetSelectedFee();

			// Only NoDataFound keeps the user on the grid; that covers no selection and a key of 1
			// or below.
			if(rReturn.Code != Result.NoDataFound.Code)
			{
				IFee _fee						= (IFee) CompList.GetByID(m_Fee);
				
				// Fees that need approval go through DetailNext, which leads to the supervisor
				// page.
				if(NeedsApproval(_fee))
				{
					SetViewPage(this.PagePath + "/" + "PlanFeeRefundDetailNext.aspx");
					AddCurrentPage("PlanFeeRefundDetailNext.aspx");
				}
				else
				{
					SetViewPage(this.PagePath + "/" + "PlanFeeRefundDetail.aspx");
					AddCurrentPage("PlanFeeRefundDetail.aspx");
				}
			}

			return rReturn;
		}

		private bool NeedsApproval(IFee fee)
		{
			// A refundable fee never needs approval. A non-refundable fee needs it unless the CDR
			// config turns approval off for the fee's product family; a missing config leaves
			// approval required.
			bool bNeedsApproval = !fee.IsRefundable;

			if (bNeedsApproval)
			{
				CDRConfig cc = (CDRConfig) ServerApplication.ConfigContext.GetConfig("CDR");

				if (cc != null && !cc.RefundFeeRequiresApproval(fee.Application.CDRProductFamily))
					bNeedsApproval = false;
			}

			return bNeedsApproval;
		}

		public Result OnFeeRefundDetailNext()
		{
			Result rReturn					= Result.Success;

			this.SetViewPage(this.PagePath + "/" + "PlanFeeRefundSupervisor.aspx");
			AddCurrentPage("PlanFeeRefundSupervisor.aspx");
			
			return rReturn;
		}

		/// <summary>
		/// Refund the fee when clicking Done.
		/// If it is required to validate a supervisor, then check if
		/// the user name and password entered is valid.
		/// If it the refund amount needs to be approved, then check the
		/// total fee amount.
		/// After the validation, refund the fee and then close the child
		/// view.
		/// </summary>
		public Result OnFeeRefund()
		{
			Result rReturn					= Result.Success;
			bool bCheckValid				= true;

			if(ValidatePageControls())
			{
				IPlanningApplication _plan		= (IPlanningApplication) CompList.GetByID(m_Plan);
				IFeeTransaction _feeTransaction	= (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
				IFee _fee						= (IFee) CompList.GetByID(m_Fee);

				ISupervisorApproval _SupervisorApproval;	
				_SupervisorApproval				= (ISupervisorApproval) CompList.GetByID(m_SupervisorApproval);

				if((_plan != null) && (_feeTransaction != null) && (_fee != null) && (_SupervisorApproval != null))
				{
					//for validating the user name and password
					if((_SupervisorApproval.Supervisor.UserName.Length > 0) && (_SupervisorApproval.Supervisor.UserName.CompareTo(" ") != 0))
					{
						//validate user name
						rReturn						= _SupervisorApproval.Supervisor.Load();

						if(rReturn.IsSuccess)
						{
							if(!_SupervisorApproval.Supervisor.Employee.IsSupervisor)
							{
								SetValidationMessage("ebUserName","This user name does not belong to a supervisor");
								bCheckValid = false;
							}
							else
							{		
								IAccessUser _accessUser			= (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);

								if(_accessUser != null)
								{
									string sPassword				= "";
									sPassword						= (string)GetControlValue("ebPassword");

									_accessUser.UserName			= _SupervisorApproval.Supervisor.UserName;
									_accessUser.Load();

									// bMatch starts true, so a password mismatch is reported only
									// when ComparePassword sets it to false and the result
									// succeeds.
									bool bMatch							= true;
									rReturn								+= _accessUser.ComparePassword(sPassword, ref bMatch);

									if(rReturn.IsSuccess && !bMatch)
									{
										SetValidationMessage("ebPassword", "Invalid Password");
										bCheckValid = false;
									}
								}
							}
						}
					}
					else if(NeedsApproval(_fee))
					{
						SetValidationMessage("ebUserName", "A supervisor user name is required");
						bCheckValid = false;
					}

					// Amount checks run only after supervisor validation passes. The amount must
					// lie between 0 and TotalPaidAtCost when that is non-zero, and between 0 and
					// TotalPaidAmount otherwise; for example, at-cost 100.00 accepts 0 to 100.00.
					if(rReturn.IsSuccess)
					{
						if(bCheckValid)
						{
							//validate Refund Amount
							if (_fee.TotalPaidAtCost != 0.0M)
							{
								if (_fee.TotalAmount < 0.0M || _fee.TotalAmount > _fee.TotalPaidAtCost)
								{
									bCheckValid = false;
									SetValidationMessage("ebRefundAmount", "Invalid Refund Amount");
								}
							}
							else
							{
								if (_fee.TotalAmount > _fee.TotalPaidAmount || _fee.TotalAmount < 0.0M)
								{
									bCheckValid = false;
									SetValidationMessage("ebRefundAmount", "Invalid Refund Amount");
								}
							}
							
							if(bCheckValid)
							{
								// This is the last check. When it opens the confirm popup it
								// returns false, and the refund then goes ahead only through
								// CheckValid.
								bCheckValid	= CheckAvailRefundBalance();										
								
							}
						}
					}

					if(rReturn.IsSuccess)
					{
						if(bCheckValid)
						{
							_feeTransaction.Application.ApplicationKey	= _plan.Application.ApplicationKey;
							_SupervisorApproval.PlanningApplication		= _plan;

							rReturn										= _plan.RefundFee(_fee,_feeTransaction,_SupervisorApproval);
							if(rReturn.IsSuccess)
							{
								CloseView(true);
							}
						}
					}
				}
			}

			return rReturn;
		}

		/// <summary>
		/// Gets the available refund balance for this fee
		/// </summary>
		/// <returns></returns>
		private Result GetAvailRefundBalance(out decimal dmAvailRefundBal)
		{
			Result rReturn					= Result.Success;

			IFee		fee			= (IFee) CompList.GetByID(m_Fee);

			// If the balance lookup fails, the available balance stays equal to the requested
			// amount and nothing is saved to State.
			dmAvailRefundBal		= fee.TotalAmount;

			decimal dmAdjBal		= 0.0M;
			decimal[] dAmts			= new decimal[15];
			int[] key				= new int[15];

			if (dAmts != null && fee != null && key != null)
			{
				key.SetValue(fee.ApplicationFeeKey, 1);

				rReturn				= fee.Application.GetAllBalances(dAmts, APFeeBalanceFlags.FeesAllAdjustments | APFeeBalanceFlags.AdjustementsRefundable, key, CDRProductFamily.Planning);
				if (rReturn.IsSuccess && dAmts != null)
				{
					dmAdjBal			= (decimal) dAmts.GetValue(1);
					// The available balance is the requested amount plus the value GetAllBalances
					// writes at index 1. For example, 100.00 with -20.00 there gives 80.00.
					dmAvailRefundBal	= fee.TotalAmount + dmAdjBal;

					//Save to state to be used in Refund Fee confirm message page
					this.SaveStateValue("AvailRefundAmt",dmAvailRefundBal);
				}
			}		

			return rReturn;
		}

		/// <summary>
		/// Checks to see if the Refund Amount is valid
		/// </summary>
		/// <returns></returns>
		private bool CheckAvailRefundBalance()
		{
			bool bCheckValid				= true;
			decimal dmMaxRefundAmt			= 0.0M;

			IFee _fee						= (IFee) CompList.GetByID(m_Fee);

			if(_fee != null)
			{				
				//ask a confirm message if the refund amount is more than the available refund balance
				GetAvailRefundBalance(out dmMaxRefundAmt);
				// When the available balance is below the requested amount, the confirm page is
				// pushed onto the history stack, so InitialLoad fills in its message.
				if(dmMaxRefundAmt < _fee.TotalAmount)
				{
					AddCurrentPage("PlanFeeRefundConfirmMessage.aspx");
					
					// Open popup window and gives it a title
					OpenModalPopupWindow(PagePath + "/" + "PlanFeeRefundConfirmMessage.aspx", 600, 245, "Refund Fee Confirm Message");

					bCheckValid = false;
				}
			}

			return bCheckValid;
		}

		private Result GetSelectedFee()
		{
			Result rReturn					= Result.Success;
			string sGridFeeRefundID			= "gFeeRefundGrid";

			if(sGridFeeRefundID != null)
			{
				GridState grdFeeState			= this.GetControlValue(sGridFeeRefundID) as GridState;
				if(grdFeeState != null)
				{
					if(grdFeeState.SelectedRows.Count > 0) 
					{
						foreach(GridState.GridRow gridRow in grdFeeState.SelectedRows)
						{
							foreach(GridState.GridCell cell in gridRow.Cells)
							{							
								if(cell.Column.ID != null)
								{
									if(cell.Column.Bind.CompareTo("Fee.ApplicationFeeKey")==0)
									{
										int iAppFeeKey=int.Parse(cell.Value.ToString());
										// A key of 1 or below is rejected. Each matching cell
										// reloads the same Fee component, so with several rows
										// selected the last one wins.
										if(iAppFeeKey>1)
										{
											IFee _fee				= (IFee)CompList.GetByID(m_Fee);
											if(_fee != null)
											{
												_fee.Clear();

												_fee.ApplicationFeeKey	= iAppFeeKey;
												rReturn				= _fee.LoadByKey();
											}
										}
										else
										{
											OpenMessageBox("Invalid Application Fee Key");
											rReturn				= Result.NoDataFound;
										}
									}
								}
							}
						}
					}
					else
					{
						OpenMessageBox("There is no fee selected");
						rReturn				= Result.NoDataFound;
					}
				}
			}
			
			return rReturn;
		}
		
		/// <summary>
		/// Load Fee Data into Grid.
		/// </summary>
		/// <param name="dsFeeData"></param>
		/// <returns></returns>
		private Result LoadFeeData(DataSet dsFeeData)
		{
			Result	rResult			= Result.Success;

			string sGridFeeRefundID		= "gFeeRefundGrid";

			Grid grdFeeList				= (Grid)FindControl(sGridFeeRefundID);

			if(grdFeeList!= null && dsFeeData.Tables.Count>0)
			{
				DataTable tbFee			= dsFeeData.Tables[0];
				
				grdFeeList.AddData(tbFee);
			}

			return rResult;
		}
		
		/// <summary>
		/// Load fees that haven't been refunded on the Grid
		/// </summary>
		/// <returns></returns>
		private Result LoadPaidFees()
		{
			Result rResult			= Result.Success;
			DataSet dsFeeData;
			
			IPlanningApplication rPlan = (IPlanningApplication)CompList.GetByID(m_Plan);
			// A key of 1 or below counts as no loaded application, and the grid stays empty.
			if(rPlan != null && rPlan.Application.ApplicationKey > 1)
			{
				rResult				= rPlan.Application.GetPaidFees(out dsFeeData, CDRProductFamily.Planning);

				if(rResult.IsSuccess)
				{
					rResult 		= LoadFeeData(dsFeeData);
				}		
			}

			return rResult;
		}		

		#endregion
	}
}
