// Part of the stand-in for the Welririx platform, which is not here: results, the server
// application (components by name, strings, settings, clock) and the small core types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Welririx.Core.ConfigurationNew;
using Welririx.User;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Info, Warning, Error, Critical }

	public class Result
	{
		public long Code;
		public ResultSeverity Severity;
		public string Message;

		public Result() : this(0, ResultSeverity.Success, "") { }

		public Result(long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message;
		}

		public static Result Success => new Result();
		public static Result NoDataFound => new Result(100, ResultSeverity.Warning, "No data found");
		public static Result Failed(long code, string message) => new Result(code, ResultSeverity.Error, message);

		public bool IsSuccess => Severity <= ResultSeverity.Warning;
		public bool HasFailed => !IsSuccess;
		public bool IsNoDataFound => Code == NoDataFound.Code;

		/// <summary>The sum keeps the worse of the two results.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Severity > a.Severity || (b.Severity == a.Severity && a.Code == 0) ? b : a;
		}

		public Result Assert(string message)
		{
			if (HasFailed) throw new InvalidOperationException(message + ": " + Message);
			return this;
		}

		public override string ToString() => Severity + " " + Code + (string.IsNullOrEmpty(Message) ? "" : ": " + Message);
	}

	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	public static class Converter
	{
		public static string CastToString(object value) => value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);

		/// <summary>Converts a posted or stored value to the type of the property that receives it.</summary>
		public static object To(object value, Type type)
		{
			if (value == null || value is DBNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			string text = CastToString(value).Trim();
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type != typeof(string) && text.Length == 0) return Activator.CreateInstance(type);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}

	public static class ServerApplication
	{
		public static Welririx.UI.Web.Resources.StringResources Strings { get; } = new Welririx.UI.Web.Resources.StringResources();
		public static ConfigContext ConfigContext { get; } = new ConfigContext();

		/// <summary>Creates a business component by its class name; null where the platform has none.</summary>
		public static object NewComponent(string name, object owner, CurrentUser user)
		{
			Type type = typeof(ServerApplication).Assembly.GetType(name);
			return type == null ? null : Create(type, user);
		}

		public static T NewComponent<T>(CurrentUser user)
		{
			Type type = typeof(ServerApplication).Assembly.GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
			return type == null ? default(T) : (T) Create(type, user);
		}

		private static object Create(Type type, CurrentUser user)
		{
			object component = Activator.CreateInstance(type);
			if (component is Business.Component c) c.User = user;
			return component;
		}

		public static DateTime GetDateNow() => DateTime.Now;
	}

	/// <summary>The components an applet works on, each under its id, in the order they were added.</summary>
	[Serializable]
	public class ComponentList : IEnumerable
	{
		private readonly List<DictionaryEntry> m_Items = new List<DictionaryEntry>();

		public ComponentList() { }
		public ComponentList(CurrentUser user) { }

		public int Count => m_Items.Count;

		public int Add(object component, string id)
		{
			Remove(null, id);
			m_Items.Add(new DictionaryEntry(id, component));
			return m_Items.Count;
		}

		public object GetByID(string id) => m_Items.FirstOrDefault(e => (string) e.Key == id).Value;
		public T GetById<T>(string id) => GetByID(id) is T t ? t : default(T);
		public void Remove(object component, string id) => m_Items.RemoveAll(e => (string) e.Key == id);
		public void Clear() => m_Items.Clear();
		public List<object> ToList() => m_Items.Select(e => e.Value).ToList();
		public IEnumerator GetEnumerator() => m_Items.ToList().GetEnumerator();
	}
}

namespace Welririx.UI.Web.Resources
{
	using Welririx.Core;

	/// <summary>Local strings: the resource file named by the caller, looked up in the loaded assemblies.</summary>
	public class StringResources
	{
		public Result LoadLocalString(ref string text, object owner, string key)
		{
			text = Find("Welririx.CDR", key);
			return text == null ? Result.NoDataFound : Result.Success;
		}

		public string LoadLocalString(string key, object owner)
		{
			string text = null;
			LoadLocalString(ref text, owner, key);
			return text ?? key;
		}

		public Result LoadStringFromResourceFile(ref string text, string key, string file, string[] args = null)
		{
			text = Find(file, key);
			if (text != null && args != null && args.Length > 0) text = string.Format(text, args);
			return text == null ? Result.NoDataFound : Result.Success;
		}

		private static string Find(string file, string key)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || !assembly.GetManifestResourceNames().Contains(file + ".resources")) continue;
				string text = new ResourceManager(file, assembly).GetString(key, CultureInfo.InvariantCulture);
				if (text != null) return text;
			}
			return null;
		}
	}
}

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		int PrimaryKey { get; set; }
	}
}

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equal, NotEqual, GreaterThan, LessThan }

	/// <summary>One condition of a component query: a component (module, path) and, optionally, a value.</summary>
	public class IDOperativeByCommonID
	{
		public string Module, Path;
		public ComparisonOperator Operator;
		public object Value;

		public IDOperativeByCommonID(string module, string path) : this(module, path, ComparisonOperator.Equal, null) { }

		public IDOperativeByCommonID(string module, string path, ComparisonOperator op, object value)
		{
			Module = module;
			Path = path;
			Operator = op;
			Value = value;
		}
	}

	public class DBOperativeCollection : List<IDOperativeByCommonID> { }
}

namespace Welririx.Core.Data.Paging
{
	public class DataTablePager : DataTable
	{
		public bool AutoPage { get; set; } = true;
	}

	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; } = new List<DataTablePager>();
	}
}

namespace Welririx.Core.CoreFramework.Data
{
	/// <summary>Reads database values.</summary>
	public class DataProvider
	{
		public long GetInt(object value) => Convert.ToInt64(value);
	}
}

namespace Welririx.Core.ConfigurationNew
{
	public class ConfigContext
	{
		public object GetConfig(string name) => name == "CDR" ? new Derived.CDR.CDRConfig() : null;
	}
}

namespace Welririx.Core.ConfigurationNew.Derived.CDR
{
	/// <summary>The CDR settings, read from the store's CDRSettings row.</summary>
	public class CDRConfig
	{
		public bool RefundFeeRequiresApproval(Welririx.CDR.CDRProductFamily family) => Setting("RefundFeeRequiresApproval");
		public bool RefundOverpaymentsRequiresApproval(Welririx.CDR.CDRProductFamily family) => Setting("RefundOverpaymentsRequiresApproval");
		public bool PayWithEscrowRequiresApproval(Welririx.CDR.CDRProductFamily family) => Setting("PayWithEscrowRequiresApproval");

		private static bool Setting(string name)
		{
			DataTable settings = Server.Store.Data.Tables["CDRSettings"];
			return settings.Rows.Count > 0 && settings.Rows[0][name] is bool b && b;
		}
	}
}
