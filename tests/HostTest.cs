using System;
using System.Data;
using System.IO;
using Welririx.Core.Server;
using Welririx.UI.Applets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlanFee.Tests
{
	/// <summary>An applet run through the host on the example data (the store is one for the whole process).</summary>
	public abstract class HostTest
	{
		/// <summary>
		/// Every test builds its own host on the same data file, and the host signs in as clerk
		/// before each test body runs.
		/// </summary>
		protected readonly AppletHost Host = new AppletHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));

		protected HostTest()
		{
			Host.SignIn("clerk");
		}

		/// <summary>
		/// The value is converted to the column's type, so a plain int or string key matches. A
		/// null value gives null, and where several rows match, the first one is returned.
		/// </summary>
		protected static DataRow Row(string table, string key, object value) => Store.Find(table, key, value);

		protected void Said(string text) => Assert.Contains(text, Host.Log);
	}
}
