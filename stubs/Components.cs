// Part of the stand-in for the Welririx platform, which is not here: the business component
// base and the small components (contacts, applicants, users, escrow accounts, fee types),
// each over its table of the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Welririx.CDR;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Security;
using Welririx.Core.Server;
using Welririx.User;

namespace Welririx.Core.Business
{
	/// <summary>A component over one row of a store table: each property reads and writes the column of its name.</summary>
	public abstract class Component : IComponent
	{
		public CurrentUser User;

		protected abstract string Table { get; }
		protected abstract string Key { get; }

		private PropertyInfo KeyProperty => GetType().GetProperty(Key);

		public int PrimaryKey
		{
			get => Convert.ToInt32(KeyProperty.GetValue(this));
			set => KeyProperty.SetValue(this, value);
		}

		protected DataRow Row => Store.Find(Table, Key, KeyProperty.GetValue(this));

		public virtual Result LoadByKey()
		{
			DataRow row = Row;
			if (row == null) return Result.NoDataFound;
			Read(row);
			return Result.Success;
		}

		/// <summary>Writes the component into its row, adding the row with a new key where it has none.</summary>
		public virtual Result Update()
		{
			DataRow row = Row;
			if (row == null)
			{
				row = Store.NewRow(Table, Key);
				KeyProperty.SetValue(this, row[Key]);
			}
			Write(row);
			return Result.Success;
		}

		protected virtual void Read(DataRow row)
		{
			foreach (DataColumn column in row.Table.Columns)
			{
				PropertyInfo p = GetType().GetProperty(column.ColumnName);
				if (p != null && p.CanWrite && (p.PropertyType == column.DataType || p.PropertyType.IsEnum))
					p.SetValue(this, Converter.To(row[column], p.PropertyType));
			}
		}

		protected virtual void Write(DataRow row)
		{
			foreach (DataColumn column in row.Table.Columns)
			{
				PropertyInfo p = GetType().GetProperty(column.ColumnName);
				if (p != null && (p.PropertyType == column.DataType || p.PropertyType.IsEnum))
					row[column] = Converter.To(p.GetValue(this), column.DataType);
			}
		}

		public void Clear() => CopyFrom(Activator.CreateInstance(GetType()));

		public void CopyFrom(object other) => CopyFrom(other, false);

		public void CopyFrom(object other, bool deep)
		{
			foreach (PropertyInfo p in GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
				p.SetValue(this, p.GetValue(other));
		}
	}
}

namespace Welririx.Core.Types
{
	public class Identity
	{
		public string FirstName { get; set; } = "";
		public string MiddleName { get; set; } = "";
		public string LastName { get; set; } = "";
	}
}

namespace Welririx.Common
{
	using Welririx.Core.Types;

	public interface IContact
	{
		int ContactKey { get; set; }
		Identity Identity { get; }
		string AddressLine1 { get; }
		string AddressLine2 { get; }
		string City { get; }
		string State { get; }
		string PostalCode { get; }
		Result LoadByKey();
	}

	public class Contact : Component, IContact
	{
		protected override string Table => "Contact";
		protected override string Key => "ContactKey";

		public int ContactKey { get; set; }
		public Identity Identity { get; set; } = new Identity();
		public string AddressLine1 { get; set; } = "";
		public string AddressLine2 { get; set; } = "";
		public string City { get; set; } = "";
		public string State { get; set; } = "";
		public string PostalCode { get; set; } = "";

		protected override void Read(DataRow row)
		{
			base.Read(row);
			Identity = new Identity { FirstName = (string) row["FirstName"], MiddleName = (string) row["MiddleName"], LastName = (string) row["LastName"] };
		}
	}
}

namespace Welririx.Finance
{
	public class BudgetNumber
	{
		public string Code { get; set; } = "";
		public override string ToString() => Code;
	}
}

namespace Welririx.LAMS
{
	public interface IApplicationType
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; }
		string Description { get; }
		bool UseRespAccountHolder { get; }
	}

	public class ApplicationTypeInfo : Component, IApplicationType
	{
		protected override string Table => "ApplicationType";
		protected override string Key => "ApplicationTypeKey";

		public int ApplicationTypeKey { get; set; }
		public string ApplicationType { get; set; } = "";
		public string Description { get; set; } = "";
		public bool UseRespAccountHolder { get; set; }
	}
}

namespace Welririx.CDR.Core
{
	public class ApplicationStatus
	{
		public string Code { get; set; } = "";
	}
}

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		string UserName { get; set; }
		Employee Employee { get; }
		Result Load();
		bool HaveAccRight(string right);
		Result ComparePassword(string password, ref bool match);
	}

	/// <summary>A user of the store, found by name.</summary>
	public class AccessUser : IAccessUser
	{
		public static string SClassName() => typeof(AccessUser).FullName;

		private DataRow m_User;

		public string UserName { get; set; } = "";
		public Employee Employee => SignIn.EmployeeOf(m_User);

		public Result Load()
		{
			m_User = SignIn.FindUser(UserName);
			return m_User == null ? Result.NoDataFound : Result.Success;
		}

		public bool HaveAccRight(string right) => Welririx.User.Preferences.AccessRights.Has(m_User, right);

		public Result ComparePassword(string password, ref bool match)
		{
			if (m_User == null) return Result.NoDataFound;
			match = (string) m_User["Password"] == (password ?? "");
			return Result.Success;
		}
	}
}

namespace Welririx.Resources
{
	public enum EscrowAccountStatus { Active, Inactive, Closed }

	public interface IEscrowAccount
	{
		string AccountNumber { get; set; }
		EscrowAccountStatus AccountStatus { get; }
		decimal AvailableBalance { get; }
		Result LoadByID();
	}

	public class EscrowAccount : Component, IEscrowAccount
	{
		protected override string Table => "EscrowAccount";
		protected override string Key => "AccountNumber";

		public string AccountNumber { get; set; } = "";
		public int AccountHolder { get; set; }
		public decimal AccountBalance { get; set; }
		public decimal MinimumAccountBalanceValue { get; set; }
		public EscrowAccountStatus AccountStatus { get; set; }
		public decimal AvailableBalance => AccountBalance - MinimumAccountBalanceValue;

		public Result LoadByID() => LoadByKey();

		internal static void AddToBalance(string accountNumber, decimal amount)
		{
			DataRow account = Store.Find("EscrowAccount", "AccountNumber", accountNumber);
			account["AccountBalance"] = (decimal) account["AccountBalance"] + amount;
		}
	}

	public interface IEscrowAccountCollection : IEnumerable
	{
		int Count { get; }
		Result Load(DBOperativeCollection components, DBOperativeCollection conditions);
		Result Add(IEscrowAccount account);
		void Clear();
	}

	public class EscrowAccountCollection : IEscrowAccountCollection
	{
		private readonly List<IEscrowAccount> m_Accounts = new List<IEscrowAccount>();

		public int Count => m_Accounts.Count;

		/// <summary>Loads the accounts whose holder is the value of the AccountHolder condition.</summary>
		public Result Load(DBOperativeCollection components, DBOperativeCollection conditions)
		{
			m_Accounts.Clear();
			IDOperativeByCommonID holder = conditions.FirstOrDefault(c => c.Path.EndsWith("AccountHolder"));
			foreach (DataRow row in Store.Rows("EscrowAccount", r => holder == null || Equals(r["AccountHolder"], Convert.ToInt32(holder.Value))))
			{
				EscrowAccount account = new EscrowAccount { AccountNumber = (string) row["AccountNumber"] };
				account.LoadByID();
				m_Accounts.Add(account);
			}
			return m_Accounts.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public Result Add(IEscrowAccount account)
		{
			m_Accounts.Add(account);
			return Result.Success;
		}

		public void Clear() => m_Accounts.Clear();
		public IEnumerator GetEnumerator() => m_Accounts.GetEnumerator();
	}
}

namespace Welririx.CDR
{
	public class FeeGroup
	{
		public string Code { get; set; } = "";
	}

	public interface ICommonApplicant
	{
		bool IsRespAccountHolder { get; }
	}
}

namespace Welririx.CDR.Planning
{
	public interface IApplicant : ICommonApplicant
	{
		int ApplicantKey { get; set; }
		IContact Contact { get; }
		Result LoadByKey();
	}

	public class Applicant : Component, IApplicant
	{
		public static string SClassName() => typeof(Applicant).FullName;

		protected override string Table => "Applicant";
		protected override string Key => "ApplicantKey";

		public int ApplicantKey { get; set; }
		public int ApplicationKey { get; set; }
		public bool IsPrimary { get; set; }
		public bool IsRespAccountHolder { get; set; }
		public IContact Contact { get; set; } = new Contact();

		protected override void Read(DataRow row)
		{
			base.Read(row);
			Contact = new Contact { ContactKey = (int) row["ContactKey"] };
			Contact.LoadByKey();
		}
	}

	public interface ISupervisorApproval
	{
		Welririx.Core.AccessControl.IAccessUser Supervisor { get; }
		IPlanningApplication PlanningApplication { get; set; }
	}

	/// <summary>The supervisor who approves an operation: the user name the view posts.</summary>
	public class SupervisorApproval : ISupervisorApproval
	{
		public static string SClassName() => typeof(SupervisorApproval).FullName;

		public Welririx.Core.AccessControl.IAccessUser Supervisor { get; } = new Welririx.Core.AccessControl.AccessUser();
		public IPlanningApplication PlanningApplication { get; set; }
	}

	public interface IFeeType
	{
		Welririx.LAMS.IApplicationType ApplicationType { get; set; }
		string FeeCode { get; set; }
		string FeeDescription { get; set; }
		FeeGroup FeeGroup { get; }
		Result GetFeeTypes(out DataSetPager feeTypes);
	}

	public class FeeType : Component, IFeeType
	{
		protected override string Table => "FeeType";
		protected override string Key => "FeeTypeKey";

		public int FeeTypeKey { get; set; }
		public Welririx.LAMS.IApplicationType ApplicationType { get; set; } = new Welririx.LAMS.ApplicationTypeInfo();
		public string FeeCode { get; set; } = "";
		public string FeeDescription { get; set; } = "";
		public FeeGroup FeeGroup { get; } = new FeeGroup();

		/// <summary>The fee types of the application type with this code and description (and group, where one is set).</summary>
		public Result GetFeeTypes(out DataSetPager feeTypes)
		{
			feeTypes = new DataSetPager();
			DataTablePager table = new DataTablePager();
			table.Columns.Add("APPLANFEETYPEKEY", typeof(int));
			foreach (DataRow row in Matching(true))
				table.Rows.Add(row["FeeTypeKey"]);
			feeTypes.Tables.Add(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>The fee types of the application type, matching the code and description exactly or, for a search, the description in part.</summary>
		public IEnumerable<DataRow> Matching(bool exact) => Store.Rows("FeeType", r =>
			(int) r["ApplicationTypeKey"] == ApplicationType.ApplicationTypeKey
			&& (FeeGroup.Code.Length == 0 || string.Equals((string) r["FeeGroup"], FeeGroup.Code, StringComparison.OrdinalIgnoreCase))
			&& (exact
				? string.Equals(((string) r["FeeDescription"]).Trim(), FeeDescription.Trim(), StringComparison.OrdinalIgnoreCase) && string.Equals(((string) r["FeeCode"]).Trim(), FeeCode.Trim(), StringComparison.OrdinalIgnoreCase)
				: ((string) r["FeeDescription"]).IndexOf(FeeDescription.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
	}
}
