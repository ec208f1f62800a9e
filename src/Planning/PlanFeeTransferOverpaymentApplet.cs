using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Traverse for transferring fee overpayment to another application
	/// The applet gets the source application and destination application
	/// plus the amount to be transferred from the overpayment(s) for the
	/// source application.
	///
	///      Stage 1: Display the Destination Application with link to popup
	///      and additional information - PlanFeeTransferOverpayment.aspx
	/// 
	/// 	Stage 2: Display a popup from which to explore other planning applications
	/// </summary>
	public class PlanFeeTransferOverpaymentApplet : Welririx.UI.Web.ChildVisualApplet
	{
		const string m_Plan				= "PlanningApplication";
		const string m_PlanTo			= "TransTo";
		const string m_FeeTransaction	= "FeeTransaction";
		
		public PlanFeeTransferOverpaymentApplet()
		{
		}

		/// <summary>
		/// SessionPopupSource readonly property creates the name 
		/// of the session variable that stores the source
		/// </summary>
		protected string SessionPopupSource
		{
			get 
			{
				// The instance ID prefix keeps two open instances in one session from overwriting
				// each other's popup source.
				return VContext.InstanceId + "_SOURCE";
			}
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
				result = base.SetDefaultValues();
				if (CompList != null)
				{
					CompList.Clear();
				}

				//New PlanningApplication component
				CompList.Add(NewComponent("Welririx.CDR.Planning.PlanningApplication", Context.CurrentUser), m_Plan);

				//New Transfer To Planning Application
				if (CompList.GetByID(m_PlanTo) == null)
				{
					// The target starts empty. It gets a key from the popup or is loaded by
					// application number in OnFeeTransferOverpayment.
					IPlanningApplication PlanTo = (IPlanningApplication)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanningApplication", null, CurrentUser);
					if (PlanTo != null)
					{
						CompList.Add(PlanTo, m_PlanTo);
					}
				}
				
				//New Fee Transaction component 
				if (CompList.GetByID(m_FeeTransaction) == null)
				{
					IFeeTransaction transaction = (IFeeTransaction)ServerApplication.NewComponent("Welririx.CDR.FeeTransaction", null, CurrentUser);

					if (transaction != null)
					{
						CompList.Add(transaction, m_FeeTransaction);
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
			BusObjColl.Add(new BusObjPageItem("PlanFeeTransferOverpayment.aspx",
				"Welririx.CDR.Planning.PlanningApplication", m_FeeTransaction));
			return Result.Success;
		}

		/// <summary>
		/// InitialLoad loads the data for the fee transaction amount
		/// using the application provided
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;	
			result += base.InitialLoad();
		
			if (result.IsSuccess)
			{
				IPlanningApplication Plan	 = (IPlanningApplication) CompList.GetByID(m_Plan);
				IFeeTransaction transferTrans = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);

				if ( (Plan != null) && (transferTrans != null) )
				{
					// The amount defaults to the full overpayment total of the source application.
					// The user may lower it.
					transferTrans.Amount = Plan.Application.TotalOverpayments;
				}
			}
			return result;
		}

		/// <summary>
		/// InitView method initializes the view and opens the PlanFeeTransferOverpayment.aspx page
		/// </summary>
		/// <param name="objKey"></param>
		/// <returns></returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				int PlanningApplicationKey	= (int) objKey;
				IPlanningApplication Plan	= (IPlanningApplication) CompList.GetByID(m_Plan);

				Plan.PlanningApplicationKey = PlanningApplicationKey;
				result = Plan.LoadByKey();
				if (result.IsSuccess)
				{
					result = OpenWindow (PagePath + "/PlanFeeTransferOverpayment.aspx", 800, 636);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// OnFeeTransferOverpayment method performs the fee overpayment transfer
		/// </summary>
		/// <returns></returns>
		public Result OnFeeTransferOverpayment() 
		{
			Result result = Result.Success;

			if (ValidatePageControls())
			{
				IPlanningApplication Plan    = (IPlanningApplication) CompList.GetByID(m_Plan);
				IFeeTransaction transferTrans = (IFeeTransaction) CompList.GetByID(m_FeeTransaction);
				IPlanningApplication PlanTo  = (IPlanningApplication) CompList.GetByID(m_PlanTo);

				if ( (Plan != null) && (transferTrans != null) && (PlanTo != null) )
				{
					// The valid range is 0.001 to TotalOverpayments inclusive. With a total of
					// 50.00, 0.00 and 50.01 are rejected and 50.00 is accepted.
					if(transferTrans.Amount > Plan.Application.TotalOverpayments || 
					   transferTrans.Amount < 0.001m)
					{
						SetValidationMessage("ebTransferAmt", "Invalid transfer amount");
					}
					else
					{
						// The transaction carries the source application; the target is passed
						// separately.
						transferTrans.Application = Plan.Application;

						// An application number is loaded only when one was typed. Otherwise the
						// result stays Success and the target keeps any key set by the popup.
						if (PlanTo.ApplicationNumber.Length > 0)
						{
							result = PlanTo.LoadByID();
						}

						// An unknown application number gives NoDataFound. The transfer is then
						// skipped and the number field is flagged instead.
						if ( (result.IsSuccess) && (result.Code != Result.NoDataFound.Code))
						{
							result = Plan.TransferOverPayments(PlanTo, transferTrans);
						}
						else if (result.Code == Result.NoDataFound.Code)
						{
							SetValidationMessage("ebTransferTo", "Invalid application number");
						}

						// The view closes only when the transfer itself succeeded.
						if ( (result.IsSuccess) && (result.Code != Result.NoDataFound.Code))
						{			
							CloseView(true);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// OnPlanApplicationsPopup method posts a popup for Planning applications
		/// for choose the Transfer to Application
		/// </summary>
		/// <returns></returns>
		public Result OnPlanApplicationsPopup()
		{
			Result result = Result.Success;				
			object[] args = new object[1];
			args[0] = true;

			//Save value of SOURCE for callback.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet",
				new EventDelegate(this.PopupClosed), args);

			// what happens in the popup will be handled in PopupClosed

			return result;
		}

		/// <summary>
		/// PopupClosed method catches the selected value from the popup and 
		/// returns it up.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState)
			{
				// read value of SOURCE
				string Source = (string)VContext.Session[SessionPopupSource];
				// The entry is removed as soon as it is read, so each popup uses its value once.
				VContext.Session.Remove(SessionPopupSource);

				GridState gridState = info[0] as GridState;	
				if(gridState != null)
				{
					if (gridState.SelectedRows.Count > 0)
					{
						foreach (GridState.GridRow row in gridState.SelectedRows) 
						{
							foreach (GridState.GridCell cell in row.Cells)  
							{
								if (cell.Column.ID != null && 
									cell.Column.Bind.CompareTo("PlanningApplication.PlanningApplicationKey") == 0)
								{	
									// int.Parse throws if the key cell is empty or not numeric.
									int PlanAppKey = int.Parse(cell.Value.ToString());
									// Keys of 1 or less are ignored, so the target keeps its
									// earlier key.
									if(PlanAppKey > 1)
									{
										IPlanningApplication PlanTo =(IPlanningApplication) 
											CompList.GetByID(m_PlanTo);

										if(PlanTo != null)
										{
											PlanTo.PlanningApplicationKey = PlanAppKey;
										}
									}
									// The break only leaves the cell loop. Every selected row is
									// scanned, and the last key column found wins.
									break;
								}
							}
						}
					}
					// The selected key is written to the source control even when no row was
					// selected.
					return SetControlValue(Source, Converter.CastToString(gridState.SelectedKey));
				}
			}
			return Result.Success;
		}
	}
}
