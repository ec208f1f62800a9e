// Part of the stand-in for the Welririx platform, which is not here: the signed-in user, the
// sign-in against the store's users, and the licence check, which always refuses.
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Server;

namespace Welririx.Licence
{
	/// <summary>The licence server: this stand-in holds no licence, so every check refuses.</summary>
	public static class LicenceServer
	{
		public static bool HasPurchased(string product) => false;
	}
}

namespace Welririx.Core.Security
{
	public class Employee
	{
		public string Name = "";
		public bool IsSupervisor;

		public override string ToString() => Name;
	}

	public static class SignIn
	{
		public static DataRow FindUser(string userName) =>
			Store.Data.Tables["User"].Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals((string) r["UserName"], userName?.Trim(), StringComparison.OrdinalIgnoreCase));

		public static Employee EmployeeOf(DataRow user) =>
			new Employee { Name = user == null ? "" : Converter.CastToString(user["EmployeeName"]), IsSupervisor = user != null && user["IsSupervisor"] is bool b && b };
	}
}

namespace Welririx.User.Preferences
{
	public static class AccessRights
	{
		/// <summary>A user's rights are access paths joined by '/', separated by ';' in the Rights field.</summary>
		public static bool Has(DataRow user, string path) =>
			user != null && Converter.CastToString(user["Rights"]).Split('\n', ';').Any(r => string.Equals(r.Trim(), path, StringComparison.OrdinalIgnoreCase));
	}
}

namespace Welririx.User
{
	using Welririx.Core.Security;

	/// <summary>The signed-in user.</summary>
	public class CurrentUser
	{
		private readonly DataRow m_User;

		public CurrentUser(string userName)
		{
			m_User = SignIn.FindUser(userName);
			if (m_User == null) throw new ArgumentException("No such user: " + userName);
		}

		public string UserName => (string) m_User["UserName"];
		public Employee Employee => SignIn.EmployeeOf(m_User);

		public bool HasPurchasedServerLicense(string product) => Welririx.Licence.LicenceServer.HasPurchased(product);

		public bool HasAccess(string[] path) => Preferences.AccessRights.Has(m_User, string.Join("/", path));
	}
}
