/*
 * Runs the window that clears deposit fees from a planning application. SetDefaultValues fills the
 * component list with a planning application and a fee transaction under fixed IDs. InitView and
 * OnClearDeposits then look these up by ID. InitView loads the application by the passed key and
 * opens PlanFeeClearDeposits.aspx only if that load succeeds. OnClearDeposits collects the
 * selected fee keys from the gDepositAccts grid through GetSelectedFees, hands them with the
 * transaction to ClearDeposits, and closes the view on success.
 */
namespace Welririx.CDR.Planning
{
	using Welririx.CDR;
	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Applet that clears the deposit accounts of a planning application.
	/// </summary>
	public class PlanFeeClearDepositsApplet : ChildVisualApplet
	{
		/// <summary>
		/// Both IDs must match between the Add calls and every GetByID call, or the lookups return
		/// null.
		/// </summary>
		private const string m_Plan = "PlanningApplication";
		private const string m_Trans = "FeeTransaction";


		/// <summary>
		/// Initializes a new instance of PlanFeeClearDepositsApplet
		/// </summary>
		public PlanFeeClearDepositsApplet()
		{
		}

		#region Applet Override

		/// <summary>
		/// Executes specific clean up tasks stored within this applet's state.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// SetDefaultValues
		/// </summary>
		/// <returns>Result</returns>
		protected override Result SetDefaultValues()
		{
			Result eRes = Result.Success;
			try
			{
				eRes = base.SetDefaultValues ();
				if ( CompList != null )
				{
					// Emptying the list first leaves only the two components added below.
					CompList.Clear( );
				}
				CompList.Add ( NewComponent( "Welririx.CDR.Planning.PlanningApplication", Context.CurrentUser ), m_Plan );
				CompList.Add ( NewComponent( "Welririx.CDR.FeeTransaction", Context.CurrentUser ), m_Trans );
                
			}
			catch ( Exception exc )
			{
				OpenErrorBox ( exc );
			}

			return eRes;
		}

		/// <summary>
		/// InitialLoad
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result eRes = Result.Success;

			eRes += base.InitialLoad();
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
				// The key must be a boxed int; any other type throws here, the catch shows an
				// error box, and eRes is returned still holding Success.
				int nkey = (int) objKey;
				IPlanningApplication objPlan = (IPlanningApplication) CompList.GetByID( m_Plan );
				objPlan.PlanningApplicationKey = nkey;

				eRes = objPlan.LoadByKey( );

				if ( eRes.IsSuccess )
				{
					eRes = OpenWindow( PagePath + "/PlanFeeClearDeposits.aspx", 800, 636 );
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox ( exc );
			}
			return eRes;
		}

		/// <summary>
		/// Called when [clear deposits].
		/// </summary>
		/// <returns>Result</returns>
		public Result OnClearDeposits( )
		{
			Result eRes = Result.Success;

			eRes = ValidateChildApplets();
			// Clearing goes ahead only when child validation succeeded and carries no Error
			// severity.
			if ( eRes.IsSuccess && eRes.Severity != ResultSeverity.Error )
			{
				IPlanningApplication objApp = (IPlanningApplication) CompList.GetByID ( m_Plan );
				IFeeTransaction objTrans = (IFeeTransaction) CompList.GetByID ( m_Trans );
				if ( ValidatePageControls( ) && objApp != null )
				{
					ArrayList FeesToClear = new ArrayList();
					if (FeesToClear != null)
					{
						eRes = GetSelectedFees(FeesToClear);

						// NoDataFound means no row was selected and the message was already shown,
						// so nothing is cleared and that result is returned.
						if (eRes.IsSuccess && eRes.Code != Result.NoDataFound.Code)
						{
							// A selection whose cells have no ApplicationFeeKey binding still
							// reaches here with an empty list.
							eRes = objApp.Application.ClearDeposits(FeesToClear, objTrans);
							if ( eRes.IsSuccess )
							{
								eRes = CloseView ( true );
							}
						}
					}
				}
			}

			return eRes;
		}

        /// <summary>
		/// Fills the array list with selected fee record keys for multiple Clear Deposits
		/// </summary>
		/// <param name="SelectedFeesList">The array list</param>
		/// <returns>Result</returns>
		private Result GetSelectedFees (ArrayList SelectedFeesList)
		{
			Result eRes = Result.Success;
			string strID = "gDepositAccts";
			if (strID != null)
			{
				Welririx.UI.Web.Controls.GridState gState = GetControlValue(strID) as Welririx.UI.Web.Controls.GridState;
				if (gState != null)
				{
					if (gState.SelectedRows.Count > 0) 
					{
						// Clearing the list means it holds only keys from the current selection.
						SelectedFeesList.Clear();
						foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gState.SelectedRows)
						{
							foreach (Welririx.UI.Web.Controls.GridState.GridCell gCell in gRow.Cells)
							{
								// Each selected row adds one key per cell bound to
								// ApplicationFeeKey, so two selected rows give two keys; int.Parse
								// throws on a non-numeric value.
								if (gCell.Column.ID != null && gCell.Column.Bind.CompareTo("ApplicationFeeKey") == 0)
								{
									SelectedFeesList.Add(int.Parse (gCell.Value.ToString() ));
								}
							}
						}
					}
					else
					{
						OpenMessageBox ( "There are no selected deposits" );
						eRes = Result.NoDataFound;
					}
				}
			}
			return eRes;
		}

		#endregion

	}
}
