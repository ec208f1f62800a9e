// Part of the stand-in for the Welririx platform, which is not here: the web controls of its
// pages, their grid state and the commands a page sends to the browser. Nothing is rendered:
// each control holds the value it shows and posts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Base;

namespace Welririx.UI.Web.Controls
{
	public enum DataType { String, Int, Decimal, Bool, Date, RelationLink }

	/// <summary>What every Welririx control has: a binding to a component value and the applet methods it fires.</summary>
	public abstract class ControlBase : System.Web.UI.WebControls.WebControl
	{
		public string Bind { get; set; } = "";
		public string Title { get; set; } = "";
		public Dictionary<string, string> Handlers { get; } = new Dictionary<string, string>();

		/// <summary>The value the control posts, of the type it posts.</summary>
		public virtual object Value { get; set; }
	}

	public class EditBox : ControlBase
	{
		public enum TextFormats { NoFormatting, Uppercase }

		public string Text { get; set; } = "";
		public DataType DataType { get; set; } = DataType.String;

		public override object Value
		{
			get
			{
				if (DataType == DataType.String) return Text;
				if (Text.Trim().Length == 0) return null;
				return Converter.To(Text, DataType == DataType.Int ? typeof(int) : DataType == DataType.Bool ? typeof(bool) : DataType == DataType.Date ? typeof(DateTime) : typeof(decimal));
			}
			set { Text = Converter.CastToString(value); }
		}
	}

	public class Label : ControlBase
	{
		public string Text { get; set; } = "";
		public override object Value { get => Text; set => Text = Converter.CastToString(value); }
	}

	public class HTMLComments : Label { }

	public class TextButton : Label { }

	public class CheckBox : ControlBase
	{
		public bool Checked { get; set; }
		public override object Value { get => Checked; set => Checked = (bool) Converter.To(value, typeof(bool)); }
	}

	public class DropDownItem
	{
		public string Value { get; set; } = "";
		public string Text { get; set; } = "";
	}

	public class DropDownBox : ControlBase
	{
		public List<DropDownItem> Items { get; } = new List<DropDownItem>();
		public string SelectedValue { get; set; } = "";
		public override object Value { get => SelectedValue; set => SelectedValue = Converter.CastToString(value); }
	}

	public class GroupBox : ControlBase { }

	/// <summary>The place of a page where the applet swaps in a user control.</summary>
	public class UserControlContainer : ControlBase
	{
		public string Content { get; set; } = "";
	}

	public class Button : ControlBase
	{
		public enum PredefinedButtons { bID_None, bID_Next, bID_Previous, bID_Close, bID_Save }

		public string Text { get; set; } = "";
		public PredefinedButtons Predefined { get; set; }
	}

	public class ButtonCollection : List<Button>
	{
		public int FindButton(Button.PredefinedButtons which) => FindIndex(b => b.Predefined == which);
	}

	public class NavigationBar : ControlBase
	{
		public ButtonCollection Items { get; } = new ButtonCollection();
	}

	public class GridColumn : System.Web.UI.Control
	{
		public GridColumn() { }

		public GridColumn(string id, string title, string bind)
		{
			ID = id;
			Title = title;
			Bind = bind;
		}

		public string Title { get; set; } = "";
		public string Bind { get; set; } = "";
		public string InternalColumnID { get; set; }
		public DataType DataType { get; set; }
		public EditBox.TextFormats Format { get; set; }
		public bool HideAlways { get; set; }
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
	}

	/// <summary>The rows of a grid, with what the user ticked, edited or deleted.</summary>
	public class GridState
	{
		public class GridCell
		{
			public GridColumn Column;
			public object Value;
		}

		public class GridRow
		{
			public List<GridCell> Cells = new List<GridCell>();
			public object Key;
			public bool Selected;
		}

		public List<GridColumn> Columns { get; } = new List<GridColumn>();
		public List<GridRow> Rows { get; } = new List<GridRow>();
		public string KeyColumn { get; set; }
		public ArrayList DeletedKeys { get; } = new ArrayList();

		public List<GridRow> SelectedRows => Rows.Where(r => r.Selected).ToList();
		public object SelectedKey => SelectedRows.Select(r => r.Key).FirstOrDefault();

		public void AddData(DataTable table) => AddRows(table.Rows.Cast<DataRow>(), (row, column) =>
		{
			DataColumn data = new[] { column.ID, column.Bind, column.Bind.Split('.').Last() }.Where(n => !string.IsNullOrEmpty(n)).Select(n => table.Columns[n]).FirstOrDefault(c => c != null);
			return data == null ? null : row[data];
		});

		public void AddData(DataTable table, bool page) => AddData(table);

		/// <summary>One row for each item, each cell the item's value on its column's binding.</summary>
		public void AddRows<T>(IEnumerable<T> items, Func<T, GridColumn, object> cell)
		{
			Rows.Clear();
			foreach (T item in items)
			{
				GridRow row = new GridRow();
				foreach (GridColumn column in Columns)
				{
					row.Cells.Add(new GridCell { Column = column, Value = cell(item, column) });
				}
				GridCell key = row.Cells.FirstOrDefault(c => c.Column.ID == KeyColumn) ?? row.Cells.FirstOrDefault();
				row.Key = key?.Value;
				Rows.Add(row);
			}
		}

		public Result SelectRowByKey(object key, bool select)
		{
			GridRow row = Rows.FirstOrDefault(r => Equals(Converter.CastToString(r.Key), Converter.CastToString(key)));
			if (row == null) return Result.NoDataFound;
			row.Selected = select;
			return Result.Success;
		}
	}

	public class Grid : ControlBase
	{
		public GridState State { get; } = new GridState();
		public List<GridColumn> Columns => State.Columns;
		public override object Value { get => State; set { } }

		public void AddData(DataTable table) => State.AddData(table);
		public void AddData(DataTable table, bool page) => State.AddData(table, page);
	}

	/// <summary>A page: its title, its controls and the commands it sends.</summary>
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; } = "";

		/// <summary>Finds a control of the page by its id; set by the host that loads the page.</summary>
		public Func<string, object> Lookup = id => null;

		/// <summary>Where the page reports what the user is told; set by the host.</summary>
		public Action<string> Report = text => { };

		public Result AddCommand(CommandBase command)
		{
			command.Apply(this);
			return Result.Success;
		}
	}

	public static class CmdShowMessageBox
	{
		public enum MessageBoxType { OK, OKCancelSeverity, YesNo, YesNoCancel }
		public enum MessageBoxButton { BtnOk, BtnCancel, BtnYes, BtnNo, BtnHelp }
	}

	public class CmdSetPageLevelMsg : CommandBase
	{
		private readonly string m_Message;

		public CmdSetPageLevelMsg(string id, string message, bool info)
		{
			m_Message = message;
		}

		public override void Apply(Page page) => page.Report("page message: " + m_Message);
	}

	public class CmdRemoveDropDownSelection : CommandBase
	{
		private readonly string m_Id, m_Text;

		public CmdRemoveDropDownSelection(string id, string text)
		{
			m_Id = id;
			m_Text = text;
		}

		public override void Apply(Page page) => (page.Lookup(m_Id) as DropDownBox)?.Items.RemoveAll(i => i.Text == m_Text);
	}

	public class CmdSetControlAttribute : CommandBase
	{
		private readonly string m_Id;
		private readonly object m_Value;

		public CmdSetControlAttribute(string id, string attribute, object value)
		{
			m_Id = id;
			m_Value = value;
		}

		public override void Apply(Page page)
		{
			if (page.Lookup(m_Id) is ControlBase control) control.Value = m_Value;
		}
	}

	public class CmdSetInternalButtonDisabled : CommandBase
	{
		private readonly string m_Id;
		private readonly bool m_Disabled;

		public CmdSetInternalButtonDisabled(string id, bool disabled)
		{
			m_Id = id;
			m_Disabled = disabled;
		}

		public override void Apply(Page page)
		{
			if (page.Lookup(m_Id) is Button button) button.Enabled = !m_Disabled;
		}
	}
}

namespace Welririx.UI.Web.Base
{
	/// <summary>A command a page sends to the browser; here it changes the control at once.</summary>
	public abstract class CommandBase
	{
		public abstract void Apply(Welririx.UI.Web.Controls.Page page);
	}
}
