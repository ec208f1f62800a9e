/*
 * Drives a modal page that creates one fee on a planning application. SetDefaultValues puts a new
 * planning application and a new fee into the shared component list under fixed keys, and every
 * later handler finds them there. InitView loads the application by key and opens the modal.
 * InitialLoad records the fee group control id and removes the hide-waiver option when rights are
 * missing. The change handlers recompute the total, resolve typed fee text to a fee type and set
 * the waiver flags, while OnPlanFeeCreate adds a copy of the working fee to the application. The
 * two popups keep the caller's source id in session, and their close handlers copy the chosen grid
 * values back into page controls.
 */
namespace Welririx.CDR.Planning
{
	using System;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Server;
	using Welririx.Core.CoreFramework.Data;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Applet for creating a fee on a planning application
	/// </summary>
	public class PlanFeeCreateApplet : ChildVisualApplet
	{
		#region Local const
		/// <summary>
		/// CompList keys for the planning application and fee components; handlers look the
		/// components up by these keys, so SetDefaultValues must have registered them first.
		/// </summary>
		private const string m_Plan = "PlanningApplication";
		private const string m_Fee = "Fee";
		private const string m_FeeTrans = "FeeTransaction";

		/// <summary>
		/// Result codes compared with result.Code after plan.AddFee in OnPlanFeeCreate; each is
		/// turned into a validation message on the fee group or fee description field.
		/// </summary>
		private const long m_FeeGroupTypeNotDefined = 2140993L;
		private const long m_InvalidFeeGroup = 2140994L;
		private const long m_InvalidFeeType = 2140995L;
		#endregion

		#region Constructor(s)
		/// <summary>
		/// Constructor for PlanFeeCreateApplet
		/// </summary>
		public PlanFeeCreateApplet()
		{
		}
		#endregion

		#region Protected
		/// <summary>
		/// Returns name of the page for this applet template
		/// </summary>
		/// <value></value>
		protected override string PageUrl
		{
			get
			{
				// Page path relative to PagePath; InitView opens it as a 700 by 636 modal.
				return PagePath + @"/PlanFeeCreate.aspx";
			}
		}

		/// <summary>
		/// gets the session key of the PopupSource object
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				// Key is scoped by InstanceId, so each applet instance keeps its own popup source.
				// It is set by both popup openers and removed by both close handlers and by
				// CleanUpStateSettings.
				return VContext.InstanceId + "_SOURCE";
			}
		}
		#endregion

		#region Overridden methods
		/// <summary>
		/// Retrieves applet state settings after a postback.
		/// </summary>
		/// <returns>Result.Success</returns>
		/// <returns>Result.Failure</returns>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		/// <summary>
		/// Saves the applet state settings. Calls base class method.<br/>
		/// Can be overriden by the derived class developer to customize the state save behavior.
		/// </summary>
		/// <param name="final">if false, intermediate state settings are saved. Otherwise, all state settings are saved.</param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// This method evicts all unnecessary (in current application context) business components from
		/// the session and also cleans state values
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Drops the fee group client id saved by InitialLoad and any pending popup source, so
			// a later use of the applet starts without them.
			ClearStateValue("FeeGroupID");
			VContext.Session.Remove(SessionPopupSource);
		}

		/// <summary>
		/// Sets defaults for client-side controls
		/// </summary>
		/// <returns>Result.Success</returns>
		/// <returns>Result.Failure</returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				// reset the component list
				result = base.SetDefaultValues();

				// Discards components left from an earlier use, so the list holds only the fresh
				// application and fee created below.
				if (CompList != null)
				{
					CompList.Clear();
				}

				// Create the Fee Component for the Application
				IPlanningApplication plan = (IPlanningApplication)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanningApplication", null, CurrentUser);
				if (plan != null)
				{
					CompList.Add(plan, m_Plan);
				}

				IFee fee = (IFee)ServerApplication.NewComponent("Welririx.CDR.Fee", null, CurrentUser);
				if (fee != null)
				{
					CompList.Add(fee, m_Fee);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

        /// <summary>Provide a static BusObjPageCollection enrty for applets that aren't decorated
        /// with the BusObjComponent attribute
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
            // One entry ties the page to the planning application business object under the fee
            // key.
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("PlanFeeCreate.aspx", "Welririx.CDR.Planning.PlanningApplication", m_Fee));
            return Result.Success;
        }

		/// <summary>
		/// Initialize this applet with the passed in key
		/// </summary>
		/// <param name="objKey">The Rin key to bind this applet to.</param>
		/// <returns>Result.Success</returns>
		/// <returns>Result.Failure</returns>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				//Invoke the applet to look up the Plan Info.
				int rin = (int)objKey;
				if (rin > 1)
				{
					IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
					plan.PlanningApplicationKey = rin;
					result = plan.LoadByKey();

					//Invoke the Add Modal Window
					if (result.IsSuccess)
					{
						// The window opens only after the load succeeds, so the page's handlers
						// find the application type and status that the access checks read.
						result = OpenModalWindow(PageUrl, 700, 636, "Create Fee");
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		/// <summary>
		/// Set up the initial values for this applet
		/// </summary>
		/// <returns>Result.Success if successful, a failure result otherwise</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();

				if (result.IsSuccess)
				{
					// Get Fee Group
					EditBox eb = (EditBox)this.FindControl("ebFeeGroup");
					if (eb != null)
					{
						// Keeps the edit box's client id so FeeDescPopupClosed can later set the
						// fee group by that id.
						this.SaveStateValue("FeeGroupID", eb.ClientID);
					}

					IPlanningApplication plan = CompList.GetById<IPlanningApplication>(m_Plan);
					if (plan != null)
					{
						this.PageValidationMode = PageValidationMode.AddDataAction;

						// If the user does not have access to hide fees, remove the "Hide" from the Waived part of the drop down
						string[] accessObjAppType = new string[] { "CDR", "Planning", "Application Types", plan.ApplicationType.ApplicationType, "Application", "View Application", "View Fees", "Hide Fees" };
						string[] accessObjStatus = new string[] { "CDR", "Planning", "Status Codes", "Application", "View Application", "View Fees", "Hide Fees", "Status", plan.PlanApplicationStatus.Code };
						bool accessRights = CurrentUser.HasAccess(accessObjAppType) && CurrentUser.HasAccess(accessObjStatus);
						if (!accessRights)
						{
							DropDownBox ddb = this.FindControl<DropDownBox>(GetDecoratedName("ddbWaive"));
							if (ddb != null)
							{
								string ddbVal = "";
								foreach (DropDownItem item in ddb.Items)
								{
									if (item.Value == "WaiveHide")
									{
										ddbVal = item.Text;
									}
								}
								if (ddbVal.Length > 0)
								{
									Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbWaive"), ddbVal));
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

        public Result OnQtyChange()
        {
            Result result = Result.Success;

            // Shares CalculateTotalAmount with OnValueChange, so a change to quantity or to value
            // recomputes the same rounded total.
            CalculateTotalAmount();

            return result; 
        }

		public Result OnValueChange()
		{
			Result result = Result.Success;

			CalculateTotalAmount();

			return result;
		}

		public Result OnFeeTextChange()
		{
			Result result = Result.Success;
			
			// With description and code both non-blank after trimming, fee types are queried by
			// description, code and application type. Only exactly one row with a non-empty key
			// loads that type, no data sets the invalid fee type message, and several rows change
			// nothing. If either field is blank, key 1 is loaded, which LoadFeeTypeInfo treats as
			// no fee type and so turns waiving off.
			IFee fee = (IFee)CompList.GetByID(m_Fee);
			if (fee != null)
			{
				if (!string.IsNullOrEmpty(fee.FeeDescription.Trim()) && !string.IsNullOrEmpty(fee.FeeCode.Trim()))
				{		
					IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
					IFeeType feeType = NewComponent<IFeeType>();
					feeType.FeeDescription = fee.FeeDescription;
					feeType.FeeCode = fee.FeeCode;
					feeType.ApplicationType.ApplicationTypeKey = plan.ApplicationType.ApplicationTypeKey;
					DataSetPager p;
					result = feeType.GetFeeTypes( out p );
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						if (p.Tables != null && p.Tables.Count > 0 && 
							p.Tables[0].Rows.Count == 1 && !string.IsNullOrEmpty(p.Tables[0].Rows[0]["APPLANFEETYPEKEY"].ToString()))
						{
							int feeTypeKey = int.Parse(p.Tables[0].Rows[0]["APPLANFEETYPEKEY"].ToString());								
							result += LoadFeeTypeInfo( feeTypeKey );
						}
					}
					else if (result.IsSuccess)
					{
						SetValidationMessage("ebFeeDescription", LoadLocalString("InvalidFeeType"));
					}
				}
				else
				{
					result += LoadFeeTypeInfo( 1 );
				}
			}

			return result;
		}

		public Result OnWaivedDropDownSelectionChanged()
		{
			Result result = Result.Success;

			IFee fee = (IFee)CompList.GetByID(m_Fee);
			if (fee != null)
			{
				// Waiving needs a plan, a waivable fee, a fee type above 1 and the Waive Fees
				// right; without them the value becomes empty and falls to default. WaiveHide
				// without Hide Fees is downgraded, so a user with only Waive Fees who picks
				// WaiveHide gets IsWaived true, hidden false.
				string ddbVal = GetControlValue("ddbWaive").ToString();
				IPlanningApplication plan = CompList.GetById<IPlanningApplication>(m_Plan);
				bool canWaive = plan != null && fee.IsWaivable && fee.FeeType > 1 && HasFeeRight(plan, "Waive Fees");
				if (!canWaive)
				{
					ddbVal = string.Empty;
				}
				else if (ddbVal == "WaiveHide" && !HasFeeRight(plan, "Hide Fees"))
				{
					ddbVal = "Waive";
				}
				switch (ddbVal)
				{
					case "Waive":
						fee.IsWaived = true;
						fee.IsHiddenInApplication = false;
						break;
					case "WaiveHide":
						fee.IsWaived = true;
						fee.IsHiddenInApplication = true;
						break;
					default:
						fee.IsWaived = false;
						fee.IsHiddenInApplication = false;
						break;
				}

				// Status always follows IsWaived, so the default branch resets a waived fee to
				// FeeNotPaid.
				if (fee.IsWaived)
				{
					fee.FeeStatus = FeeStatus.FeeWaived;
				}
				else
				{
					fee.FeeStatus = FeeStatus.FeeNotPaid;
				}
			}

			return result;
		}

		public Result OnWaivedCheckboxChange()
		{
			Result result = Result.Success;

			IFee fee = (IFee)CompList.GetByID(m_Fee);
			if (fee != null)
			{
				// The checkbox sets only FeeStatus; IsWaived and IsHiddenInApplication stay
				// unchanged.
				bool checkBoxVal = (bool)GetControlValue("cbWaived");
				if(checkBoxVal)
				{
					fee.FeeStatus = FeeStatus.FeeWaived;
				}
				else
				{
					fee.FeeStatus = FeeStatus.FeeNotPaid;
				}				
			}

			return result;
		}
		
		public Result ClosePlanFeeCreateWindow()
		{
			//this event method is only for "Cancel" button
			CompList.Clear();
            return CloseModalView(true, "Close");
		}

		public Result OnSaveAndClose()
		{
			Result result = Result.Success;
			// The "SaveClose" argument makes OnPlanFeeCreate close the modal on success rather
			// than stay open with a message.
			result += OnPlanFeeCreate("SaveClose");

			return result;
		}

		public Result OnPlanFeeCreate(params Object[] objValues)
		{
			Result result = Result.Success;

			bool isCommentsTooLong = false;
			// If page validation fails, nothing is saved and Success is returned. Comments over
			// 300 characters add a page message and block the save.
			if (ValidatePageControls())
			{
				string comments = (string)GetControlValue("hcComments");
				if (comments.Length > 300)
				{
					result += Page.AddCommand(new CmdSetPageLevelMsg("", "Comments exceed max length of 300", false));
					isCommentsTooLong = true;
				}

				IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
				IFee fee = (IFee)CompList.GetByID(m_Fee);
				string feeCode = (string)GetControlValue("ebFeeCode");

				if (plan != null && fee != null && !isCommentsTooLong)
				{
					// Runs the waiver rules against the current drop-down value and rights just
					// before the copy, so the saved fee carries those flags and that status.
					result += OnWaivedDropDownSelectionChanged();
					IFee newFee = NewComponent<IFee>();
					// The copy is what gets added, so the working fee stays in the list; after a
					// plain save the form keeps its values for another entry.
					newFee.CopyFrom(fee, true);

					// Plain assignment replaces any results gathered so far with AddFee's result.
					result = plan.AddFee(newFee, feeCode);

					if (result.HasFailed)
					{
						// Only these three codes get a field message; other failures leave the
						// fields unmarked.
						if(result.Code == m_InvalidFeeGroup)
						{
							SetValidationMessage("ebFeeGroup", "Invalid value for Fee Group");
						}
						else if(result.Code == m_InvalidFeeType)
						{
							SetValidationMessage("ebFeeDescription", LoadLocalString("InvalidFeeType"));
						}
						else if(result.Code == m_FeeGroupTypeNotDefined)
						{
							SetValidationMessage("ebFeeGroup", "Fee Group and Fee Type are not defined for each other");
						}
					}

					if (result.IsSuccess)
					{
						string feeSaveMode = NullDefault.StringDefault;
						// Save mode comes from the first argument only when it is a string;
						// otherwise the default does not match "SaveClose" and the window stays
						// open.
						if (objValues != null && objValues.Length > 0 && objValues[0] is string)
						{
							feeSaveMode = Converter.CastToString(objValues[0]);
						}

						if (feeSaveMode.Equals("SaveClose"))
						{
							CompList.Clear();
							return CloseModalView(true, "Save");
						}
						else
						{
							// Marks the page clean after a save that keeps the window open.
							IsClean = true;
							
							string msg = LoadLocalString("FeeSavedSuccessfully");
							Page.AddCommand(new CmdSetPageLevelMsg(null, msg, true));
						}
					}
				}
			}

			return result;
		}

		public Result OnFeeDescPopup()
		{
			IFee fee = (IFee)CompList.GetByID(m_Fee);
			IPlanningApplication plan = (IPlanningApplication)CompList.GetByID(m_Plan);
			Result result = Result.Success;
			// Search criteria hold the group code only when one was entered, plus the working
			// fee's description and the plan's application type. The session source is set before
			// the child applet is called, and FeeDescPopupClosed receives its result.
			IFeeType feeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Planning.FeeType", null, CurrentUser);

			string feeGrp = (string)GetControlValue("ebFeeGroup");

			if (feeType != null && fee != null)
			{
				if (feeGrp != null && feeGrp.Length > 0)
				{
					feeType.FeeGroup.Code = feeGrp;
				}
				feeType.FeeDescription = fee.FeeDescription;
				feeType.ApplicationType = plan.ApplicationType;

				VContext.Session[SessionPopupSource] = VContext.SourceID;

				result = CallChildApplet("Welririx.CDR.Planning.PlanFeeDescPopupApplet", new EventDelegate(FeeDescPopupClosed), feeType);
			}

			return result;
		}

		public Result FeeDescPopupClosed(params object[] val)
		{
			int feeTypeKey;

			// Walks every cell of every selected row and matches on the bound column. A fee type
			// key above 1 loads the type info, and the group goes into the edit box whose id
			// InitialLoad saved. Description and code go into their edit boxes, and cells with a
			// null column ID are skipped.
			if (val != null && val.Length > 0 && (val[0] is GridState))
			{
				GridState gs = val[0] as GridState;
				if (gs != null && gs.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in gs.SelectedRows)
					{
						foreach (GridState.GridCell item in row.Cells)
						{
							if (item.Column.ID != null)
							{
								if (item.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
								{
									// int.Parse throws on a non-numeric cell value.
									feeTypeKey = int.Parse(item.Value.ToString());
									if (feeTypeKey > 1)
									{
										LoadFeeTypeInfo( feeTypeKey );
									}
								}
								else if (item.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeGroup") == 0)
								{
									string feeGroup = item.Value.ToString();
									if (feeGroup != null)
									{
										string feeGroupID = (string)GetStateValue("FeeGroupID");
										if (feeGroupID.Length > 0)
										{
											SetControlValue(feeGroupID, feeGroup);
										}
									}
								}
								else if (item.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
								{
									string feeDesc = item.Value.ToString();
									if (feeDesc != null)
									{
										SetControlValue("ebFeeDescription", feeDesc);
									}
								}
								else if (item.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
								{
									string feeCode = item.Value.ToString();
									if (feeCode != null)
									{
										SetControlValue("ebFeeCode", feeCode);
									}
								}
							}
						}
					}
				}
			}

			// The session source is removed and Success returned whether or not anything was
			// selected.
			VContext.Session.Remove(SessionPopupSource);
			return Result.Success;
		}

		/// <summary>
		/// Open the FeeGroup search window
		/// </summary>
		public void OnFeeGroupPopup()
		{
			// Records the control that raised the popup, so FeeGroupPopupClosed writes the chosen
			// code into that control.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			OpenGenericSearchWindow(
				new EventDelegate(FeeGroupPopupClosed),
				true,
				true,
				"Welririx.CDR.FeeGroup",
				"FeeGroup.Code"
				);
		}

		/// <summary>
		/// Eventhandler for the child SearchApplet
		/// </summary>
		/// <param name="val">Array of objects expecting one object of GridState</param>
		/// <returns>Result.Success</returns>
		public Result FeeGroupPopupClosed(params object[] val)
		{
			if (val != null && val.Length > 0 && (val[0] is GridState))
			{
				GridState gs = val[0] as GridState;

				if (gs != null)
				{
					// The grid's selected key is written into the control id stored in session by
					// OnFeeGroupPopup.
					string key = gs.SelectedKey.ToString();

					if (key != null)
					{
						string sid = (string)VContext.Session[SessionPopupSource];
						SetControlValue(sid, key);
					}
				}
			}

			VContext.Session.Remove(SessionPopupSource);
			return Result.Success;
		}


		#endregion

		#region Private

		private bool HasFeeRight(IPlanningApplication plan, string right)
		{
			// Same two-path check as in InitialLoad, with the right's name passed in; both paths
			// must grant it.
			string[] accessObjAppType = new string[] { "CDR", "Planning", "Application Types", plan.ApplicationType.ApplicationType, "Application", "View Application", "View Fees", right };
			string[] accessObjStatus = new string[] { "CDR", "Planning", "Status Codes", "Application", "View Application", "View Fees", right, "Status", plan.PlanApplicationStatus.Code };
			return CurrentUser.HasAccess(accessObjAppType) && CurrentUser.HasAccess(accessObjStatus);
		}

		private void CalculateTotalAmount()
		{
			IFee fee = (IFee)CompList.GetByID(m_Fee);
			if (fee != null)
			{
				// A zero value or quantity gives a total of 0. Otherwise the product is rounded to
				// two places, so value 2.50 and quantity 3 give 7.50.
				if (fee.Value != 0 && fee.Quantity != 0)
				{
					fee.TotalAmount = fee.Value * (decimal)fee.Quantity;
					fee.TotalAmount = Math.Round(fee.TotalAmount, 2);
				}
				else
				{
					fee.TotalAmount = 0;
				}
			}
		}

		private Result LoadFeeTypeInfo(int feeTypeKey)
		{
			Result result = Result.Success;
			IFee fee = (IFee)CompList.GetByID(m_Fee);
			if (fee != null)
			{
				// Change is detected before FeeType is overwritten; choosing the same key again
				// only reassigns it.
				bool bDifFeeTypeSelected = (fee.FeeType != feeTypeKey);

				fee.FeeType = feeTypeKey;
				IPlanningApplication plan = CompList.GetById<IPlanningApplication>(m_Plan);

				// Only a new key above 1 reloads. Value and quantity are zeroed first so earlier
				// amounts don't carry over, then the plan fills the fee through the ref argument.
				if (bDifFeeTypeSelected && fee.FeeType > 1)
				{
					// Load new fee to clear out previous amounts
					fee.Value = 0;
					fee.Quantity = 0;
					if (plan != null)
					{
						result += plan.GetFeeTypeInfo(ref fee);
					}

					if (result.IsSuccess)
					{
						// Apply Minimum/Maximum fee amount of the fee type version
						decimal totalAmount = fee.Value * (decimal)fee.Quantity;
						if (Math.Round(totalAmount, 2) != fee.TotalAmount)
						{
							if (fee.FeeTypeVersion.UseMinimumFeeAmount && totalAmount < fee.FeeTypeVersion.MinimumFeeAmount)
							{
								fee.TotalAmount = fee.FeeTypeVersion.MinimumFeeAmount;
								Page.AddCommand(new CmdSetPageLevelMsg("", LoadLocalString("MinimumFeeAmountApplied"), true)).Assert("Unable to add page msg");
							}

							if (fee.FeeTypeVersion.UseMaximumFeeAmount && totalAmount > fee.FeeTypeVersion.MaximumFeeAmount)
							{
								fee.TotalAmount = fee.FeeTypeVersion.MaximumFeeAmount;
								Page.AddCommand(new CmdSetPageLevelMsg("", LoadLocalString("MaximumFeeAmountApplied"), true)).Assert("Unable to add page msg");
							}
						}

						// call ToChildApplets to update the FeeAmount info in Grid
						result += ToChildApplets();
					}
				}

				// Any key change, including a change to 1, recomputes the waive right as a
				// waivable fee plus Waive Fees. A failed load or key 1 forces it off, which
				// disables the drop-down, clears both flags and sets it to "None". Quantity and
				// value are then pushed to their edit boxes through the TextValueNoFire attribute.
				if (bDifFeeTypeSelected)
				{
					string[] accessObjAppType = new string[] { "CDR", "Planning", "Application Types", plan.ApplicationType.ApplicationType, "Application", "View Application", "View Fees", "Waive Fees" };
					string[] accessObjStatus = new string[] { "CDR", "Planning", "Status Codes", "Application", "View Application", "View Fees", "Waive Fees", "Status", plan.PlanApplicationStatus.Code };
					bool accessRights = fee.IsWaivable && CurrentUser.HasAccess(accessObjAppType) && CurrentUser.HasAccess(accessObjStatus);
					if (result.HasFailed || feeTypeKey == 1)
					{
						accessRights = false;
					}
					EnableControl("ddbWaive", accessRights);
					if (!accessRights)
					{
						fee.IsWaived = false;
						fee.IsHiddenInApplication = false;
						SetControlValue("ddbWaive", "None");
					}
					Page.AddCommand(new CmdSetControlAttribute("ebQtyDecVal", "TextValueNoFire", fee.Quantity));
					Page.AddCommand(new CmdSetControlAttribute("ebValueDecVal", "TextValueNoFire", fee.Value));
				}
			}
			return result;
		}
		#endregion
	}
}
