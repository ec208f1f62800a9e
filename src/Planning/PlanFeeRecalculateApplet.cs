/*
 * Child applet that drives a fee-recalculation popup for one planning application.
 * SetDefaultValues registers one PlanningApplication component under m_Plan. InitView loads that
 * component by the passed key and opens PlanFeeRecalculateGrid.aspx, and InitialLoad fills the
 * gFeeRecalcGrid grid with the application's unpaid fees. OnFeeRecalculate collects the
 * ApplicationFeeKey of each selected row, has the component recalculate those fees and, on
 * success, clears the component list and closes the view. The other steps look up the component
 * that SetDefaultValues registered.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Collections;
	using Welririx.Common;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	public class PlanFeeRecalculateApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Key under which the planning application component is stored in CompList and named in
		/// the page collection.
		/// </summary>
		private const string m_Plan = "PlanningApplication";

		public PlanFeeRecalculateApplet()
		{
		}

		protected override Result SetDefaultValues()
		{
			Result r = Result.Success;

			#region Set up component
			try
			{
				r = base.SetDefaultValues();

				if (this.CompList != null)
				{
					// Clearing first leaves exactly one component registered, even if defaults are
					// set again.
					this.CompList.Clear();
				}

				this.CompList.Add(this.NewComponent("Welririx.CDR.Planning.PlanningApplication", this.Context.CurrentUser), m_Plan);
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			#endregion

			return r;
		}

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			#region Define Busobjcollection for Recalculate Fees
			
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("PlanFeeRecalculateGrid.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Plan));
			
			return Result.Success;

			#endregion
		}

		protected override Result InitialLoad()
		{
			Result r = Result.Success;
			
			// Unpaid fees are loaded only if the base load succeeded.
			r += base.InitialLoad();

			if (r.IsSuccess)
			{
				r = LoadAllUnpaidFees();
			}

			return r;
		}

		public override Result InitView(object objKey)
		{
			Result r = Result.Success;
			
			try
			{
				#region load the passed in key into the Comp object
				// objKey must be a boxed int; any other type throws and is shown in the error box.
				int Key = (int)objKey;
				Planning.IPlanningApplication plan = (Planning.IPlanningApplication)this.CompList.GetByID(m_Plan);
				plan.PlanningApplicationKey = Key;
				r = plan.LoadByKey();
				#endregion
				
				if (r.IsSuccess)
				{
					// Open Default View - PlanFeeRecalculateGrid
					r = this.OpenWindow(this.PagePath + "/" + "PlanFeeRecalculateGrid.aspx", 800, 636);
				}
			}
			catch(Exception x)
			{
				OpenErrorBox(x);
			}
			
			return r;
		}
		// for Close event on the popup window
		public Result OnFeeRecalcClose()
		{
			Result r = Result.Success;
			
			this.CompList.Clear();
			r = this.CloseView(true, new object[0]);

			return r;
		}
		
		public Result OnFeeRecalculate()
		{
			Result r = Result.Success;
			
			Planning.IPlanningApplication plan = (Planning.IPlanningApplication)this.CompList.GetByID(m_Plan);
			
			if ( plan != null )
			{
				ArrayList SelectedFeesList = new ArrayList();
				
				if (SelectedFeesList != null)
				{
					r = this.GetSelectedFees(SelectedFeesList);
					
					// Recalculation is skipped when GetSelectedFees reports NoDataFound, that is,
					// when no row was selected.
					if ( r.IsSuccess && (r.Code != Result.NoDataFound.Code) )
					{
						r = plan.RecalculateFees(SelectedFeesList);
					
						if ( r.IsSuccess )
						{
							// Closing only after a successful recalculation keeps the popup open
							// when recalculation fails.
							r = OnFeeRecalcClose();
						}
					}
				}
			}
			return r;
		}
		
		// Gets the selected fees from the grid and saves the Application Fee Keys into the SelectedFees object
		private Result GetSelectedFees(ArrayList SelectedFeesList)
		{
			Result r = Result.Success;
			
			string gridKey = "gFeeRecalcGrid";
			if (gridKey != null)
			{
				Welririx.UI.Web.Controls.GridState state = this.GetControlValue(gridKey) as Welririx.UI.Web.Controls.GridState;
				if (state != null)
				{
					// check if a fee has been selected
					if ( state.SelectedRows.Count > 0)
					{
						SelectedFeesList.Clear();
						// reads values in multi-select enabled grid
						foreach (Welririx.UI.Web.Controls.GridState.GridRow row in state.SelectedRows)
						{
							// store app fee key
							foreach(  Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
							{
								// Only the cell bound to Fee.ApplicationFeeKey is kept; a row
								// whose key cell holds 42 adds the int 42. int.Parse throws if the
								// value is not numeric.
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Fee.ApplicationFeeKey") == 0)
								{
									SelectedFeesList.Add(int.Parse(cell.Value.ToString()));
								}
							}
						}
					}
					else
					{
						this.OpenMessageBox("There are no selected fees");
						r = Result.NoDataFound;
					}
				}
			}
			return r;
		}

		private Result LoadFeeData(DataSet dsFeeData)
		{
			Result r = Result.Success;
			
			string Gridkey = "gFeeRecalcGrid";
			Welririx.UI.Web.Controls.Grid ResultsGrid = (Welririx.UI.Web.Controls.Grid)this.FindControl(Gridkey);

			// Only the first table is added to the grid; an empty data set or a missing grid adds
			// nothing and still returns Success.
			if (ResultsGrid != null  && (dsFeeData.Tables.Count > 0))
			{
				DataTable dt = dsFeeData.Tables[0];
				ResultsGrid.AddData(dt);
			}
			return r;
		}
		
		private Result LoadAllUnpaidFees()
		{
			Result r = Result.Success;
			DataSet FeeDS;

			Planning.IPlanningApplication plan = (Planning.IPlanningApplication)this.CompList.GetByID(m_Plan);
			
			// Fees are fetched only when the application key is above 1; otherwise Success is
			// returned and the grid stays empty.
			if ((plan != null) && (plan.Application.ApplicationKey > 1)) 
			{
				// Asks for the unpaid fees of the PLAN product family.
				r = plan.Application.GetUnpaidFees(out FeeDS, CDRProductFamily.PLAN, false, false);
				if (r.IsSuccess)
				{
					r = LoadFeeData(FeeDS);
				}
			}
			return r;
		}
	}
}
