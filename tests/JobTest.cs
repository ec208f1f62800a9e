using System;
using System.Data;
using System.IO;
using Welririx.Core.Server;
using Welririx.UI.Applets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlanFee.Tests
{
	/// <summary>A job through the host on the example data (the store is one for the whole process).</summary>
	public abstract class JobTest
	{
		protected readonly AppletHost Host = new AppletHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));

		protected JobTest()
		{
			Host.SignIn("clerk");
		}

		protected static DataRow Row(string table, string key, object value) => Store.Find(table, key, value);

		protected void Said(string text) => Assert.Contains(text, Host.Log);
	}
}
