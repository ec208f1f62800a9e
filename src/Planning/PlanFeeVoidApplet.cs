using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// PlanFeeVoidApplet provides the traverse for the payment void process for
	/// Planning Application
	///
	///      Stage 1: Display the details of the application and AWAITING fee
	///      payments - PlanFeeVoidGrid.aspx
	///
	/// 	Stage 2: Void the selected payment and then close
	/// </summary>
	public class PlanFeeVoidApplet : Welririx.UI.Web.ChildVisualApplet
	{
		const string m_Plan				= "PlanningApplication";

		public PlanFeeVoidApplet()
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
			BusObjColl.Add(new BusObjPageItem("PlanFeeVoidGrid.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Plan));
			return Result.Success;
		}

		/// <summary>
		/// InitialLoad loads the data into the grid with the 
		/// fee payments which are paid to bill but not journaled. 
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;	
			result += base.InitialLoad();
		
			if (result.IsSuccess)
			{
				// This applet has a single grid page, so payments are always loaded, with no page
				// check.
				result = LoadFeePayments();
			}

			return result;
		}

		/// <summary>
		/// InitView method initializes the view and opens the PlanFeeVoidGrid.aspx page
		/// </summary>
		/// <param name="objKey"></param>
		/// <returns></returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				int PlanningApplicationKey	= (int) objKey;
				IPlanningApplication Plan   = (IPlanningApplication) CompList.GetByID(m_Plan);
				Plan.PlanningApplicationKey = PlanningApplicationKey;
				result = Plan.LoadByKey();
				if (result.IsSuccess)
				{
					result = OpenWindow(PagePath + "/PlanFeeVoidGrid.aspx", 800, 636);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// OnFeeVoidClose method clears the component collection and
		/// closes the applet view.
		/// </summary>
		/// <returns></returns>
		public Result OnFeeVoidClose() 
		{
			CompList.Clear();
			return this.CloseView(true);
		}

		/// <summary>
		/// OnFeeVoidPayment method gets the selected payment and
		/// then performs the payment void.
		/// </summary>
		/// <returns></returns>
		public Result OnFeeVoidPayment() 
		{
			Result result = Result.Success;
			int nSelectedPayKey = 0;

			if (ValidatePageControls())
			{
				//Get the key of the selected payment
				result = GetSelectedFeePayment(out nSelectedPayKey);

				// Both checks are needed. NoDataFound with key 1 means nothing was selected. Key 0
				// means no grid state was found, or no row had a PaymentKey column.
				if (result.Code != Result.NoDataFound.Code  &&  nSelectedPayKey > 1)
				{
					IPlanningApplication Plan = (IPlanningApplication) CompList.GetByID(m_Plan);
					IFeePayment	Payment		  = (IFeePayment) ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, CurrentUser);

					if ( (Plan != null) && (Payment != null) )
					{
						Payment.PaymentKey = nSelectedPayKey;
						if (Payment.PaymentKey > 1)
						{
							result = Plan.VoidPayment(Payment);
							if (result.IsSuccess)
							{
								// The close result is discarded, and the caller receives the
								// VoidPayment result.
								OnFeeVoidClose();
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// GetSelectedFeePayment method reads the selected value from the page Grid control 
		/// </summary>
		/// <returns></returns>
		private Result GetSelectedFeePayment(out int nPaymentKey) 
		{
			Result result = Result.Success;
			
			string GridName = "gFeeVoidGrid";
			// 0 is returned when there is no grid state or no key column. 1 is returned when no
			// row is selected.
			nPaymentKey = 0;

			if (GridName != null)
			{
				GridState FeeVoid = GetControlValue(GridName) as GridState;
				
				if ( FeeVoid != null)
				{
					if (FeeVoid.SelectedRows.Count > 0)
					{
						// With several rows selected, the last row's key is kept, so only one
						// payment is voided.
						foreach (GridState.GridRow row in FeeVoid.SelectedRows) 
						{
							foreach (GridState.GridCell cell in row.Cells)  
							{
								if (cell.Column.ID != null && 
									cell.Column.Bind.CompareTo("FeePayment.PaymentKey") == 0)
								{		
									// int.Parse throws if the key cell is empty or not numeric.
									nPaymentKey = int.Parse(cell.Value.ToString());
								}
							}
						}
					}
					else
					{		
						OpenMessageBox(@"There is no selected payment");
						nPaymentKey = 1;
						result = Result.NoDataFound;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// LoadFeePaymentData method fills in grid data with the paid to bill not 
		/// journaled fee payment details
		/// </summary>
		/// <param name="dsFeePaymentData"></param>
		/// <returns></returns>
		private Result LoadFeePaymentData(Welririx.Core.Data.Paging.DataSetPager dsFeePaymentData)
		{
			Result result = Result.Success;

			// get the grid state
			string GridName = "gFeeVoidGrid";
			if (GridName != null)
			{
				// This is a direct cast, so a stored value of another type throws here. A null
				// value falls through to the Grid control.
				GridState FeeVoid = (GridState)GetControlValue(GridName);

				//CHECK: Do we have any tables in the data set so we can add to the grid?
				if (dsFeePaymentData.Tables.Count > 0)
				{	
					// Only the first table of the data set is shown.
					Welririx.Core.Data.Paging.DataTablePager dtFeePaymentData = dsFeePaymentData.Tables[0];

					if (FeeVoid != null)
					{
						FeeVoid.AddData(dtFeePaymentData);
					}
					else if (FeeVoid == null)
					{
						Grid FeeVoidGrid = (Grid)this.FindControl(GridName);

						//CHECK: Did we get a grid control?
						if (FeeVoidGrid != null)
						{
							FeeVoidGrid.AddData(dtFeePaymentData);
						}
					}
				}					
			}
			return result;
		}

		/// <summary>
		/// LoadFeePayments method gets awaiting fee payment information and posts in on the
		/// grid control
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
				result = Plan.Application.GetAwaitingFeePayments( out dsFeePaymentData,
					CDRProductFamily.Planning );

				if (result.IsSuccess)
				{
					result = LoadFeePaymentData(dsFeePaymentData);
				}
			}

			return result;
		}
	}
}
