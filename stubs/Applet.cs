// Part of the stand-in for the Welririx platform, which is not here: the applet base classes.
// What the platform does with an applet's views, message boxes and popups is done by the
// AppletHost (Host.cs), to which the applet hands each request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Applets;
using Welririx.UI.Web.Controls;
using Welririx.User;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	using Welririx.UI.Web.Events;

	public enum PageValidationMode { Default, AddDataAction }

	public class Context
	{
		internal AppletHost Host;

		public CurrentUser CurrentUser { get; internal set; }
		public Hashtable Session { get; } = new Hashtable();
		public string SourceID { get; internal set; } = "";
		public string InstanceId { get; internal set; } = "";

		/// <summary>The values the controls of the open view post, by control id.</summary>
		public Hashtable ControlValues => new Hashtable(Host.CurrentView.Controls.ToDictionary(c => c.Key, c => c.Value.Value));
	}

	public class BusObjPageItem
	{
		public string Page, Component, ComponentId;

		public BusObjPageItem(string page, string component, string componentId)
		{
			Page = page;
			Component = component;
			ComponentId = componentId;
		}
	}

	public class BusObjPageCollection : List<BusObjPageItem> { }

	public abstract class ChildVisualApplet
	{
		private readonly Hashtable m_State = new Hashtable();

		public Context Context { get; } = new Context();
		public Context VContext => Context;
		public CurrentUser CurrentUser => Context.CurrentUser;
		public ComponentList CompList { get; private set; } = new ComponentList();
		public Page Page => Host.CurrentView?.Page;
		public string PagePath => "~/Planning";
		protected internal virtual string PageUrl => "";
		public bool PerformToWindow { get; set; }
		public bool IsClean { get; set; }
		public PageValidationMode PageValidationMode { get; set; }

		internal AppletHost Host => Context.Host;

		#region Lifecycle
		protected internal virtual Result RetrieveStateSettings() => Result.Success;
		protected internal virtual void SaveStateSettings(bool final) { }
		protected internal virtual void CleanUpStateSettings() { }

		protected internal virtual Result SetDefaultValues()
		{
			CompList = new ComponentList(CurrentUser);
			return Result.Success;
		}

		/// <summary>Shows the bound component values in the controls of the open view.</summary>
		protected internal virtual Result InitialLoad()
		{
			Welririx.Core.Web.Binding.Bind(CompList, Host.CurrentView, true);
			return Result.Success;
		}

		public abstract Result InitView(object objKey);
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}
		#endregion

		#region Components and state
		public object NewComponent(string name, CurrentUser user) => ServerApplication.NewComponent(name, null, user);
		public T NewComponent<T>() => ServerApplication.NewComponent<T>(CurrentUser);

		public void SaveStateValue(string key, object value) => m_State[key] = value;
		public object GetStateValue(string key) => m_State[key];
		public T GetStateValue<T>(string key) => (T) m_State[key];
		public void ClearStateValue(string key) => m_State.Remove(key);
		#endregion

		#region Controls
		public object GetControlValue(string id) => (FindControl(id) as ControlBase)?.Value;
		public T GetControlValue<T>(string id) => (T) GetControlValue(id);
		public object GetControlValueContaining(string part) => Host.CurrentView.Controls.Where(c => c.Key.Contains(part)).Select(c => c.Value.Value).FirstOrDefault();
		public T GetControlValueContaining<T>(string part) => (T) GetControlValueContaining(part);

		public Result SetControlValue(string id, object value)
		{
			if (!(FindControl(id) is ControlBase control)) return Result.NoDataFound;
			control.Value = value;
			Welririx.Core.Web.Binding.Post(CompList, control);
			return Result.Success;
		}

		public System.Web.UI.Control FindControl(string id) => Host.CurrentView?.Find(id);
		public T FindControl<T>(string id) where T : System.Web.UI.Control => FindControl(id) as T;
		public string GetDecoratedName(string id) => Context.InstanceId + "-" + id;
		public bool ValidatePageControls() => true;
		public Result ValidateChildApplets() => Result.Success;
		public Result ToChildApplets() => Result.Success;
		public void SetValidationMessage(string id, string message) => Host.Print("validation " + id + ": " + message);

		public void EnableControl(string id, bool enabled)
		{
			if (FindControl(id) is ControlBase control) control.Enabled = enabled;
		}
		#endregion

		#region Views
		public Result OpenWindow(string url, int width, int height) => Host.Request(url, false, null);
		public Result OpenModalWindow(string url, int width, int height, string title) => Host.Request(url, true, title);
		public Result OpenModalPopupWindow(string url, int width, int height, string title) => Host.Request(url, true, title);
		public Result SetViewPage(string url) => Host.Request(url, null, null);
		public void SwapView(string containerId, string url) => Host.Swap(containerId, url);
		public Result CloseView(bool save, params object[] args) => Host.Close();
		public Result CloseModalView(bool save, params object[] args) => Host.Close();
		public Result CloseModalView(string method, params object[] args) => Host.CloseModal(method, args);
		#endregion

		#region Messages and popups
		public Result OpenMessageBox(string message) => Host.MessageBox(message, null);

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, string title, string help, EventDelegate closed, params CmdShowMessageBox.MessageBoxButton[] buttons) =>
			Host.MessageBox(message, closed, buttons);

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate closed, CmdShowMessageBox.MessageBoxButton defaultButton) =>
			Host.MessageBox(message, closed, CmdShowMessageBox.MessageBoxButton.BtnYes, CmdShowMessageBox.MessageBoxButton.BtnNo);

		public void OpenErrorBox(Exception exc) => Host.Print("error: " + exc.Message);

		public Result CallChildApplet(string applet, EventDelegate closed, params object[] args) => Host.Popup(applet, closed, args);

		public void OpenGenericSearchWindow(EventDelegate closed, bool single, bool modal, string component, string keyColumn) => Host.Popup(component, closed);

		public string LoadLocalString(string key, params object[] args)
		{
			string text = ServerApplication.Strings.LoadLocalString(key, this);
			return args.Length == 0 ? text : string.Format(text, args);
		}

		public DateTime GetDateNowWithTime() => ServerApplication.GetDateNow();
		#endregion
	}
}

namespace Welririx.CDRCommonApplet
{
	using Welririx.UI.Web;

	/// <summary>What the fee payment and overpayment refund applets share: the applicant grid.</summary>
	public abstract class CDRFeePayAppletBase : ChildVisualApplet
	{
		/// <summary>Ticks the application's responsible account holder in the applicant grid and hands it back.</summary>
		protected Result SelectAndGetResponsibleAccountHolder(ICommonApplication application, Grid grid, out ICommonApplicant holder)
		{
			holder = application.Applicants.FirstOrDefault(a => a.IsRespAccountHolder);
			if (holder == null) return Result.NoDataFound;
			grid?.State.SelectRowByKey(((Welririx.CDR.Planning.IApplicant) holder).ApplicantKey, true);
			return Result.Success;
		}

		/// <summary>The responsible account holder column shows only for application types that use one.</summary>
		protected Result ShowHideRespAccountHolderGridColumn(Grid grid, Welririx.LAMS.IApplicationType type, string primaryColumnId, string holderColumnId)
		{
			GridColumn column = grid?.Columns.FirstOrDefault(c => c.ID == holderColumnId);
			if (column != null) column.HideAlways = !type.UseRespAccountHolder;
			return Result.Success;
		}

		/// <summary>Refund details kept by CDR Billing, which this stand-in does not have.</summary>
		protected void ShowRefundDetails(string refundKeys) => throw new NotSupportedException("CDR Billing is not part of the stand-in platform");
	}

	public static class ResultCodesApplet
	{
		public const long NoPaymentEntered = 2140990;
	}
}
