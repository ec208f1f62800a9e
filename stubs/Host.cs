// Part of the stand-in for the Welririx platform, which is not here: what its application
// manager does with an applet (start it, show its views, post what the user types, selects or
// clicks, call its methods, answer its message boxes and popups), and the views it loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.Server;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.User;

namespace Welririx.UI.Web.WebFormFunctions
{
	/// <summary>A page or user control read from its markup, with its controls and its code-behind.</summary>
	public class View
	{
		/// <summary>
		/// View.Load turns a markup file into controls by reflection, one control per tag. It adds
		/// grid columns and drop-down items to the grid or list read most recently before them,
		/// then creates the code-behind class named by Inherits, fills its fields with the controls
		/// of the same name, and runs OnInit and OnLoad. AppletHost drives one applet at a time:
		/// each command restores the applet's state, posts a value or a selection, and invokes the
		/// method the control names as its handler. It then runs the queued view requests and
		/// closes, binds component values back into the view, and saves the state. Binding follows
		/// dotted Bind paths from a component ID through its properties, in both directions.
		/// </summary>
		private static readonly Regex DirectivePattern = new Regex(@"<%@\s*(Page|Control)\b(?<attrs>[^%]*)%>");
		private static readonly Regex TagPattern = new Regex(@"<\w+:(?<name>\w+)(?<attrs>[^>]*?)/?>");
		private static readonly Regex AttributePattern = new Regex(@"(?<key>\w+)\s*=\s*""(?<value>[^""]*)""");

		public string Name;
		public string Title = "";
		public Page Page;
		public Dictionary<string, ControlBase> Controls = new Dictionary<string, ControlBase>();
		private readonly Dictionary<string, List<string>> m_Swapped = new Dictionary<string, List<string>>();

		public static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "views");

		public System.Web.UI.Control Find(string id) =>
			id != null && Controls.TryGetValue(id.Substring(id.LastIndexOf('-') + 1), out ControlBase control) ? control : null;

		/// <summary>Reads the view's markup: the directive's class and title, and one control a tag.</summary>
		public static View Load(string file, Action<string> report)
		{
			string markup = File.ReadAllText(Path.Combine(Folder, Path.GetFileName(file)));
			View view = new View { Name = Path.GetFileName(file) };
			Grid grid = null;
			NavigationBar bar = null;
			DropDownBox list = null;
			foreach (Match tag in TagPattern.Matches(markup))
			{
				Type type = typeof(ControlBase).Assembly.GetType("Welririx.UI.Web.Controls." + tag.Groups["name"].Value, true);
				object control = Activator.CreateInstance(type);
				foreach (Match attribute in AttributePattern.Matches(tag.Groups["attrs"].Value))
					Set(control, attribute.Groups["key"].Value, attribute.Groups["value"].Value);
				if (control is GridColumn column) grid.Columns.Add(column);
				else if (control is DropDownItem item) list.Items.Add(item);
				else
				{
					if (control is Button button) bar.Items.Add(button);
					grid = control as Grid ?? grid;
					bar = control as NavigationBar ?? bar;
					list = control as DropDownBox ?? list;
					view.Controls[((ControlBase) control).ID] = (ControlBase) control;
				}
			}
			Match directive = DirectivePattern.Match(markup);
			Dictionary<string, string> attributes = AttributePattern.Matches(directive.Groups["attrs"].Value).Cast<Match>().ToDictionary(m => m.Groups["key"].Value, m => m.Groups["value"].Value);
			attributes.TryGetValue("Title", out view.Title);
			view.Title = view.Title ?? "";
			view.Create(attributes["Inherits"], report);
			return view;
		}

		private static void Set(object control, string key, string value)
		{
			if (key.StartsWith("On") && control is ControlBase c) c.Handlers[key] = value;
			else if (key == "Key") ((Grid) control).State.KeyColumn = value;
			else
			{
				PropertyInfo p = control.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				p.SetValue(control, Converter.To(value, p.PropertyType));
			}
		}

		/// <summary>Instantiates a concrete code-behind class, gives it its controls and runs its OnInit and OnLoad.</summary>
		private void Create(string className, Action<string> report)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null || type.IsAbstract || !typeof(System.Web.UI.Control).IsAssignableFrom(type)) return;
			System.Web.UI.Control instance = (System.Web.UI.Control) Activator.CreateInstance(type);
			Page = instance as Page;
			if (Page != null)
			{
				Page.Lookup = Find;
				Page.Report = report;
			}
			for (Type t = type; t != null && t != typeof(System.Web.UI.Control); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (Controls.TryGetValue(field.Name, out ControlBase control) && field.FieldType.IsInstanceOfType(control))
						field.SetValue(instance, control);
				}
			}
			foreach (string method in new[] { "OnInit", "OnLoad" })
				typeof(System.Web.UI.Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { EventArgs.Empty });
			if (Page != null && !string.IsNullOrEmpty(Page.HeaderTitle)) Title = Page.HeaderTitle;
		}

		/// <summary>Puts a user control's controls in the container's place, instead of those swapped in before.</summary>
		public View Swap(string containerId, string file, Action<string> report)
		{
			if (m_Swapped.TryGetValue(containerId, out List<string> old)) old.ForEach(id => Controls.Remove(id));
			View part = Load(file, report);
			m_Swapped[containerId] = part.Controls.Keys.ToList();
			foreach (KeyValuePair<string, ControlBase> control in part.Controls) Controls[control.Key] = control.Value;
			if (Controls.TryGetValue(containerId, out ControlBase container)) ((UserControlContainer) container).Content = part.Name;
			return part;
		}
	}
}

namespace Welririx.UI.Applets
{
	using Welririx.Core.Web;
	using Welririx.UI.Web.WebFormFunctions;

	/// <summary>Plays the platform's application manager for one user and one applet at a time.</summary>
	public class AppletHost
	{
		private readonly List<View> m_Views = new List<View>();
		private readonly Queue<Action> m_Pending = new Queue<Action>();
		private EventDelegate m_MessageBoxClosed;
		private EventDelegate m_PopupClosed;
		private GridState m_Popup;

		public readonly List<string> Log = new List<string>();
		public Action<string> Output = text => { };
		public CurrentUser User;
		public ChildVisualApplet Applet;

		public View CurrentView => m_Views.LastOrDefault();

		/// <summary>Loads the data file, and the module's assemblies that lie beside the platform's.</summary>
		public AppletHost(string dataFile)
		{
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx*.dll")) Assembly.LoadFrom(file);
			Store.Load(dataFile);
		}

		public void Print(string text)
		{
			Log.Add(text);
			Output(text);
		}

		#region Commands
		public void SignIn(string userName)
		{
			User = new CurrentUser(userName);
			Print("signed in: " + User.UserName);
		}

		public void Open(string appletClass, int key)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => typeof(ChildVisualApplet).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == appletClass || t.FullName == appletClass));
			Applet = (ChildVisualApplet) Activator.CreateInstance(type);
			Applet.Context.Host = this;
			Applet.Context.CurrentUser = User ?? throw new InvalidOperationException("Sign in first");
			Applet.Context.InstanceId = type.Name;
			m_Views.Clear();
			Print("open: " + type.Name + " " + key);
			Call(() =>
			{
				Applet.SetDefaultValues();
				return Applet.InitView(key);
			});
		}

		public void OpenPage(string file)
		{
			Applet = null;
			m_Views.Clear();
			m_Views.Add(View.Load(file, Print));
			Print("view: " + CurrentView.Name + " \"" + CurrentView.Title + "\"");
		}

		public void Set(string id, string text)
		{
			ControlBase control = Control<ControlBase>(id);
			object value = text;
			if (control is DropDownBox list) value = list.Items.FirstOrDefault(i => i.Text == text)?.Value ?? text;
			RoundTrip(() =>
			{
				control.Value = value;
				Binding.Post(Applet?.CompList, control);
			}, control, "OnChange");
		}

		public void Select(string gridId, params int[] rows)
		{
			Grid grid = Control<Grid>(gridId);
			RoundTrip(() =>
			{
				for (int i = 0; i < grid.State.Rows.Count; i++) grid.State.Rows[i].Selected = rows.Contains(i + 1);
			}, grid, "OnSelect");
		}

		public void Edit(string gridId, int row)
		{
			Grid grid = Control<Grid>(gridId);
			RoundTrip(null, grid, "OnEdit", grid.State.Rows[row - 1].Key);
		}

		public void Delete(string gridId, int row)
		{
			Grid grid = Control<Grid>(gridId);
			RoundTrip(() =>
			{
				grid.State.DeletedKeys.Clear();
				grid.State.DeletedKeys.Add(grid.State.Rows[row - 1].Key);
			}, grid, "OnDelete");
		}

		public void Click(string id)
		{
			ControlBase control = Control<ControlBase>(id);
			if (control is Button button && button.Predefined == Button.PredefinedButtons.bID_Close && !button.Handlers.ContainsKey("OnClick")) Close();
			else RoundTrip(null, control, control.Handlers.ContainsKey("OnPopup") ? "OnPopup" : "OnClick");
		}

		public void Answer(string button)
		{
			EventDelegate closed = m_MessageBoxClosed ?? throw new InvalidOperationException("No message box is open");
			m_MessageBoxClosed = null;
			RoundTrip(() => closed(button));
		}

		public void Pick(int row)
		{
			EventDelegate closed = m_PopupClosed ?? throw new InvalidOperationException("No popup is open");
			m_PopupClosed = null;
			m_Popup.Rows[row - 1].Selected = true;
			RoundTrip(() => closed(m_Popup));
		}

		public void Show()
		{
			View view = CurrentView ?? throw new InvalidOperationException("No view is open");
			Print("view: " + view.Name + " \"" + view.Title + "\"");
			foreach (ControlBase control in view.Controls.Values.Where(c => c.Visible && !(c is GroupBox || c is Button)))
			{
				if (control is Grid grid) PrintGrid(grid.ID, grid.State);
				else if (control is NavigationBar bar) Print("  buttons: " + string.Join(" ", bar.Items.Where(b => b.Visible).Select(b => b.ID + (b.Enabled ? "" : " (disabled)"))));
				else Print("  " + control.ID + " = " + Converter.CastToString(control is UserControlContainer c ? c.Content : control.Value).Replace("\n", " / "));
			}
		}

		public void Data(string table)
		{
			foreach (DataRow row in Store.Rows(table))
				Print("  " + string.Join(" ", row.Table.Columns.Cast<DataColumn>().Where(c => !IsEmpty(row[c])).Select(c => c.ColumnName + "=" + Converter.CastToString(row[c]))));
		}
		#endregion

		private static bool IsEmpty(object value) => value is string s ? s.Length == 0 : value is DateTime d ? d == DateTime.MinValue : Equals(value, false);

		private void PrintGrid(string id, GridState state)
		{
			List<GridColumn> columns = state.Columns.Where(c => !c.HideAlways).ToList();
			Print("  " + id + ": " + string.Join(" | ", columns.Select(c => string.IsNullOrEmpty(c.Title) ? c.ID : c.Title)));
			for (int i = 0; i < state.Rows.Count; i++)
			{
				GridState.GridRow row = state.Rows[i];
				Print("    " + (i + 1) + (row.Selected ? " [x] " : " [ ] ") + string.Join(" | ", columns.Select(c => Converter.CastToString(row.Cells.FirstOrDefault(cell => cell.Column == c)?.Value))));
			}
		}

		/// <summary>A control of the open view; a button only while a navigation bar of the view holds it.</summary>
		private T Control<T>(string id) where T : ControlBase =>
			CurrentView?.Find(id) is T control && (!(control is Button button) || CurrentView.Controls.Values.OfType<NavigationBar>().Any(b => b.Items.Contains(button)))
				? control : throw new InvalidOperationException("The open view has no " + typeof(T).Name + " " + id);

		#region Round trips
		/// <summary>One round trip: restore the applet's state, post, call the method the control names, show what follows.</summary>
		private void RoundTrip(Action post, ControlBase source, string handler, params object[] args)
		{
			if (Applet == null)
			{
				post?.Invoke();
				return;
			}
			Call(() =>
			{
				Applet.RetrieveStateSettings();
				post?.Invoke();
				Applet.Context.SourceID = source.ID;
				return source.Handlers.TryGetValue(handler, out string method) ? Invoke(method, args) : null;
			});
		}

		private void RoundTrip(Func<object> call) => Call(() =>
		{
			Applet.RetrieveStateSettings();
			return call();
		});

		/// <summary>Runs an applet call, then the views and calls it asked for, then shows the bound values and saves the state.</summary>
		private void Call(Func<object> call)
		{
			Run(call);
			while (m_Pending.Count > 0 && Applet != null) Run(() =>
			{
				m_Pending.Dequeue()();
				return null;
			});
			if (Applet == null) return;
			if (CurrentView != null) Binding.Bind(Applet.CompList, CurrentView, false);
			Applet.SaveStateSettings(false);
		}

		private void Run(Func<object> call)
		{
			try
			{
				if (call() is Result result && result.HasFailed) Print("failed: " + result);
			}
			catch (Exception exc)
			{
				Print("error: " + (exc is TargetInvocationException ? exc.InnerException : exc).Message);
			}
		}

		private object Invoke(string name, object[] args)
		{
			MethodInfo method = Applet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(m => m.Name == name);
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]) ? new object[] { args } : args.Take(parameters.Length).ToArray();
			return method.Invoke(Applet, values);
		}
		#endregion

		#region What the applet asks for
		internal Result Request(string url, bool? modal, string title)
		{
			m_Pending.Enqueue(() =>
			{
				View view = View.Load(url, Print);
				if (modal == false) m_Views.Clear();
				else if (modal == null && m_Views.Count > 0) m_Views.RemoveAt(m_Views.Count - 1);
				m_Views.Add(view);
				Print("view: " + view.Name + " \"" + (title ?? view.Title) + "\"");
				Applet.InitialLoad();
				Applet.SaveStateSettings(false);
			});
			return Result.Success;
		}

		internal void Swap(string containerId, string url)
		{
			View part = CurrentView.Swap(containerId, url, Print);
			Print("swap: " + containerId + " <- " + part.Name);
			Binding.Bind(Applet.CompList, part, true);
		}

		internal Result Close()
		{
			Applet.CleanUpStateSettings();
			Print("closed: " + Applet.GetType().Name);
			Applet = null;
			m_Views.Clear();
			m_Pending.Clear();
			return Result.Success;
		}

		internal Result CloseModal(string method, object[] args)
		{
			m_Pending.Enqueue(() =>
			{
				Print("closed view: " + CurrentView.Name);
				m_Views.RemoveAt(m_Views.Count - 1);
				Run(() => Invoke(method, args));
			});
			return Result.Success;
		}

		internal Result MessageBox(string message, EventDelegate closed, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			m_MessageBoxClosed = closed;
			Print("message: " + message + (closed == null ? "" : " [" + string.Join(" ", buttons) + "]"));
			return Result.Success;
		}

		/// <summary>A platform popup: a list from the store, whose picked row goes back to the applet.</summary>
		internal Result Popup(string name, EventDelegate closed, params object[] args)
		{
			DataTable list = new DataTable();
			string key;
			if (name.EndsWith("PlanFeeDescPopupApplet"))
			{
				key = "FeeType.FeeTypeKey";
				list.Columns.Add(key, typeof(int));
				foreach (string column in new[] { "FeeGroup", "FeeDescription", "FeeCode" }) list.Columns.Add("FeeType.FeeLibraryType." + column);
				foreach (DataRow row in ((FeeType) args[0]).Matching(false))
					list.Rows.Add(row["FeeTypeKey"], row["FeeGroup"], row["FeeDescription"], row["FeeCode"]);
			}
			else if (name.EndsWith("PlanApplicationsPopupApplet"))
			{
				key = "PlanningApplication.ApplicationNumber";
				list.Columns.Add("PlanningApplication.PlanningApplicationKey", typeof(int));
				list.Columns.Add(key);
				list.Columns.Add("PlanningApplication.Description");
				foreach (DataRow row in Store.Rows("Application")) list.Rows.Add(row["ApplicationKey"], row["ApplicationNumber"], row["Description"]);
			}
			else
			{
				key = "FeeGroup.Code";
				list.Columns.Add(key);
				list.Columns.Add("FeeGroup.Description");
				foreach (DataRow row in Store.Rows("FeeGroup")) list.Rows.Add(row["Code"], row["Description"]);
			}
			m_Popup = new GridState { KeyColumn = key };
			m_Popup.Columns.AddRange(list.Columns.Cast<DataColumn>().Select(c => new GridColumn(c.ColumnName, c.ColumnName, c.ColumnName)));
			m_Popup.AddData(list);
			m_PopupClosed = closed;
			PrintGrid("popup " + name, m_Popup);
			return Result.Success;
		}
		#endregion

	}
}

namespace Welririx.Core.Web
{
	using Welririx.UI.Web.WebFormFunctions;

	/// <summary>Between the controls of a view and the component values they are bound to.</summary>
	public static class Binding
	{
		/// <summary>Writes a posted value into the component value its control is bound to.</summary>
		public static void Post(ComponentList components, ControlBase control)
		{
			if (control is Grid || string.IsNullOrEmpty(control.Bind) || components == null) return;
			object owner = Owner(components, control.Bind, out PropertyInfo property);
			if (property != null && property.CanWrite) property.SetValue(owner, Converter.To(control.Value, property.PropertyType));
		}

		/// <summary>Shows the bound component values in a view's controls; with grids, fills those bound to a collection.</summary>
		public static void Bind(ComponentList components, View view, bool grids)
		{
			foreach (ControlBase control in view.Controls.Values.Where(c => !string.IsNullOrEmpty(c.Bind)))
			{
				object owner = Owner(components, control.Bind, out PropertyInfo property);
				if (owner == null || (property == null && control.Bind.Contains("."))) continue;
				object value = property == null ? owner : property.GetValue(owner);
				if (!(control is Grid grid)) control.Value = value is Enum ? value.ToString() : value;
				else if (grids && value is DataTable table) grid.State.AddData(table);
				else if (grids && value is IEnumerable items) grid.State.AddRows(items.Cast<object>(), (item, column) => Value(item, column.Bind));
			}
		}

		/// <summary>The object that holds the last value of a path whose first part names a component of the applet.</summary>
		private static object Owner(ComponentList components, string path, out PropertyInfo property)
		{
			string[] parts = path.Split('.');
			object owner = components?.GetByID(parts[0]);
			property = null;
			for (int i = 1; i < parts.Length && owner != null; i++)
			{
				property = owner.GetType().GetProperty(parts[i]);
				if (property == null) return null;
				if (i < parts.Length - 1) owner = property.GetValue(owner);
			}
			return owner;
		}

		private static object Value(object item, string path)
		{
			foreach (string part in path.Split('.').Where(p => p.Length > 0))
				item = item?.GetType().GetProperty(part)?.GetValue(item);
			return item;
		}
	}
}
