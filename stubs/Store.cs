// Part of the stand-in for the Welririx platform, which is not here: the in-memory store that
// takes the place of its database, with its typed schema, read from an XML data file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welririx.Core.Server
{
	public static class Store
	{
		/// <summary>The tables: "Table: Column[:type] ..."; a column without a type holds text.</summary>
		private static readonly string[] Schema =
		{
			"ApplicationType: ApplicationTypeKey:int ApplicationType Description UseRespAccountHolder:bool",
			"Application: ApplicationKey:int ApplicationNumber ApplicationTypeKey:int Description StatusCode TotalOverpayments:decimal TotalDeposits:decimal Account:int LastActivityDateTime:DateTime",
			"Contact: ContactKey:int FirstName MiddleName LastName AddressLine1 AddressLine2 City State PostalCode",
			"Applicant: ApplicantKey:int ApplicationKey:int ContactKey:int IsPrimary:bool IsRespAccountHolder:bool",
			"FeeGroup: Code Description",
			"FeeType: FeeTypeKey:int ApplicationTypeKey:int FeeGroup FeeCode FeeDescription Value:decimal DefaultQuantity:double UseMinimumFeeAmount:bool MinimumFeeAmount:decimal UseMaximumFeeAmount:bool MaximumFeeAmount:decimal IsWaivable:bool IsRefundable:bool BudgetNumber",
			"Fee: ApplicationFeeKey:int ApplicationKey:int FeeType:int FeeCode FeeDescription FeeGroup Quantity:double Value:decimal TotalAmount:decimal TotalPaidAmount:decimal TotalPaidAtCost:decimal FeeStatus IsWaived:bool IsHiddenInApplication:bool IsAtCost:bool IsDeposit:bool DepositBalance:decimal AdjustsFeeKey:int BudgetNumber Comments WaiveComment",
			"Payment: PaymentKey:int ApplicationKey:int ApplicantKey:int ContactKey:int PaymentMethod PaymentAmount:decimal AmountConfirmed:decimal PaymentDateTime:DateTime Status TakenBy OverpaymentAmount:decimal CheckNumber CheckIssuingBank CheckAccountholderName CheckwriterID CardType CardNumber CardExpirationDate:DateTime CardholderName CardBank CardAuthorization EscrowAccountNumber Comments",
			"FeePaid: PaymentKey:int ApplicationFeeKey:int Amount:decimal",
			"FeeTransaction: TransactionKey:int ApplicationKey:int ApplicationFeeKey:int PaymentKey:int Kind Amount:decimal Reason Authorization Comments BudgetNumber Supervisor TransactionDateTime:DateTime",
			"RefundTransaction: RefundTransactionNumber:int ApplicationKey:int ContactKey:int RefundAmount:decimal TransactionDateTime:DateTime",
			"EscrowAccount: AccountNumber AccountHolder:int AccountBalance:decimal MinimumAccountBalanceValue:decimal AccountStatus",
			"User: UserName Password EmployeeName IsSupervisor:bool Rights",
			"CDRSettings: RefundFeeRequiresApproval:bool RefundOverpaymentsRequiresApproval:bool PayWithEscrowRequiresApproval:bool",
		};

		private static DataSet s_Saved;

		public static DataSet Data { get; private set; } = NewDataSet();

		private static DataSet NewDataSet()
		{
			DataSet data = new DataSet("Welririx");
			foreach (string line in Schema)
			{
				string[] parts = line.Split(new[] { ':', ' ' }, 2);
				DataTable table = data.Tables.Add(parts[0]);
				foreach (string column in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] nameType = column.Split(':');
					Type type = nameType.Length == 1 ? typeof(string) : Type.GetType("System." + (nameType[1] == "int" ? "Int32" : nameType[1] == "bool" ? "Boolean" : nameType[1] == "decimal" ? "Decimal" : nameType[1] == "double" ? "Double" : nameType[1]));
					table.Columns.Add(nameType[0], type).DefaultValue = type == typeof(string) ? "" : type == typeof(DateTime) ? (object) DateTime.MinValue : Convert.ChangeType(0, type);
				}
			}
			return data;
		}

		public static void Load(string path)
		{
			Data = NewDataSet();
			Data.ReadXml(path, XmlReadMode.IgnoreSchema);
			foreach (DataTable table in Data.Tables)
				foreach (DataRow row in table.Rows)
					foreach (DataColumn column in table.Columns.Cast<DataColumn>().Where(c => row.IsNull(c)))
						row[column] = column.DefaultValue;
			s_Saved = null;
		}

		public static IEnumerable<DataRow> Rows(string table, Func<DataRow, bool> where = null) =>
			Data.Tables[table].Rows.Cast<DataRow>().Where(r => where == null || where(r)).ToList();

		public static DataRow Find(string table, string column, object value) =>
			value == null ? null : Rows(table, r => Equals(r[column], Convert.ChangeType(value, Data.Tables[table].Columns[column].DataType))).FirstOrDefault();

		/// <summary>Adds a row; where a key column is named it gets the next key (keys start at 2).</summary>
		public static DataRow NewRow(string table, string keyColumn = null)
		{
			DataTable t = Data.Tables[table];
			DataRow row = t.NewRow();
			if (keyColumn != null) row[keyColumn] = Math.Max(1, Rows(table).Select(r => (int) r[keyColumn]).DefaultIfEmpty(1).Max()) + 1;
			t.Rows.Add(row);
			return row;
		}

		public static void BeginTransaction() => s_Saved = Data.Copy();
		public static void CommitTransaction() => s_Saved = null;

		public static void RollBackTransaction()
		{
			if (s_Saved != null) Data = s_Saved;
			s_Saved = null;
		}
	}
}
