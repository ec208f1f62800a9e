// Part of the stand-in for the Welririx platform, which is not here: the planning application,
// its fees, payments and transactions, doing their work on the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.CDR.Core;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.CoreFramework.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Security;
using Welririx.Core.Server;
using Welririx.Finance;
using Welririx.LAMS;
using Welririx.Resources;

namespace Welririx.CDR
{
	/// <summary>
	/// Fee, payment and journal components keep their data in rows of the in-memory Store, and
	/// Application lists fees and works out fee balances by filtering the Fee rows that carry its
	/// ApplicationKey. Due gives what a fee still owes: TotalAmount less TotalPaidAmount and
	/// TotalPaidAtCost, or zero once the fee is waived; for example, a total of 100 with 30 paid
	/// and 20 paid at cost leaves 50. Fee.Pay changes a paid column and sets the status to Paid or
	/// Unpaid unless the fee is waived, and FeePayment.Undo calls it with each FeePaid amount
	/// negated. ClearDeposits zeroes each deposit's balance, lowers TotalDeposits and writes one
	/// ClearDeposit entry per fee through FeeTransaction.Journal.
	/// </summary>
	public enum CDRProductFamily { Planning = 1, PLAN = 1 }
	public enum FeeStatus { Unpaid, Invoiced, Paid, FeeWaived, FeeNotPaid }

	public enum ApplicationPaymentMethod
	{
		None = 0,
		Cash = 1, PPaymentCash = 1,
		Check = 2, PPaymentCheck = 2,
		CreditCard = 3, PPaymentCredit = 3,
		DebitCard = 4, PPaymentDebit = 4,
		Escrow = 5, PPaymentEscrow = 5,
		Miscellaneous = 6, PPaymentMisc = 6,
	}

	/// <summary>Which balances GetAllBalances works out: index 1 the adjustments, index 4 what is owed.</summary>
	[Flags]
	public enum APFeeBalanceFlags { BalByKeys = 1, FeesAllAdjustments = 2, AdjustementsRefundable = 4 }

	public static class ComponentName
	{
		public const string PLANNING_APPLICATION = "Welririx.CDR.Planning.PlanningApplication";
	}

	public class FeeTypeVersion
	{
		public bool UseMinimumFeeAmount { get; set; }
		public decimal MinimumFeeAmount { get; set; }
		public bool UseMaximumFeeAmount { get; set; }
		public decimal MaximumFeeAmount { get; set; }

		public decimal Bound(decimal amount) =>
			UseMinimumFeeAmount && amount < MinimumFeeAmount ? MinimumFeeAmount : UseMaximumFeeAmount && amount > MaximumFeeAmount ? MaximumFeeAmount : amount;

		public static FeeTypeVersion Of(DataRow type) => new FeeTypeVersion
		{
			UseMinimumFeeAmount = (bool) type["UseMinimumFeeAmount"], MinimumFeeAmount = (decimal) type["MinimumFeeAmount"],
			UseMaximumFeeAmount = (bool) type["UseMaximumFeeAmount"], MaximumFeeAmount = (decimal) type["MaximumFeeAmount"],
		};
	}

	public interface ICommonApplication
	{
		IApplication Application { get; }
		IApplicationType CommonApplicationType { get; }
		IEnumerable<ICommonApplicant> Applicants { get; }
	}

	public interface IApplication : IComponent
	{
		int ApplicationKey { get; set; }
		int Account { get; set; }
		decimal TotalDeposits { get; }
		decimal TotalOverpayments { get; }
		CDRProductFamily CDRProductFamily { get; }
		string RefundKeysBilling { get; }
		Result LoadByKey();
		Result GetOverpaymentBalance(ref decimal balance, CDRProductFamily family);
		Result GetAllBalances(decimal[] amounts, APFeeBalanceFlags flags, int[] keys, CDRProductFamily family);
		Result GetUnpaidFees(out DataSet fees, CDRProductFamily family);
		Result GetUnpaidFees(out DataSet fees, CDRProductFamily family, bool atCost, bool deposits);
		Result GetUnpaidAtCostFees(ref DataSet fees, CDRProductFamily family);
		Result GetPaidFees(out DataSet fees, CDRProductFamily family);
		Result GetWaivableFees(out DataSetPager fees, CDRProductFamily family);
		Result GetAwaitingFeePayments(out DataSetPager payments, CDRProductFamily family);
		Result GetPaidFeePayments(out DataSetPager payments, CDRProductFamily family);
		Result ClearDeposits(ArrayList feeKeys, IFeeTransaction transaction);
	}

	/// <summary>The money side of an application: its balances and the lists of its fees and payments.</summary>
	public class Application : Component, IApplication
	{
		protected override string Table => "Application";
		protected override string Key => "ApplicationKey";

		public int ApplicationKey { get; set; }
		public int Account { get; set; }
		public decimal TotalDeposits { get; set; }
		public decimal TotalOverpayments { get; set; }
		public CDRProductFamily CDRProductFamily => CDRProductFamily.Planning;
		public string RefundKeysBilling => throw new NotSupportedException("CDR Billing is not part of the stand-in platform");

		private IEnumerable<DataRow> Fees(Func<DataRow, bool> where) => Store.Rows("Fee", r => (int) r["ApplicationKey"] == ApplicationKey && where(r));

		internal static decimal Due(DataRow fee) =>
			(bool) fee["IsWaived"] ? 0 : (decimal) fee["TotalAmount"] - (decimal) fee["TotalPaidAmount"] - (decimal) fee["TotalPaidAtCost"];

		private static readonly string[] FeeColumns = { "ApplicationFeeKey", "FeeType", "FeeCode", "FeeDescription", "FeeGroup", "FeeStatus", "BudgetNumber", "Quantity", "Value", "TotalAmount", "TotalPaidAmount", "TotalPaidAtCost", "AmountDue" };
		private static readonly string[] PaymentColumns = { "PaymentKey", "PaymentMethod", "PaymentDateTime", "PaymentAmount", "AmountConfirmed", "Status" };

		/// <summary>A list of rows with the named columns; AmountDue is what a fee still owes.</summary>
		internal static DataTablePager Listing(string table, IEnumerable<DataRow> rows, params string[] columns)
		{
			DataTablePager list = new DataTablePager();
			foreach (string column in columns)
				list.Columns.Add(column, column == "AmountDue" ? typeof(decimal) : Store.Data.Tables[table].Columns[column].DataType);
			foreach (DataRow row in rows)
				list.Rows.Add(columns.Select(c => c == "AmountDue" ? Due(row) : row[c]).ToArray());
			return list;
		}

		private static DataSetPager Pager(DataTablePager table)
		{
			DataSetPager pager = new DataSetPager();
			pager.Tables.Add(table);
			return pager;
		}

		private static DataSet Set(DataTable table)
		{
			DataSet set = new DataSet();
			set.Tables.Add(table);
			return set;
		}

		private bool IsRegularUnpaid(DataRow fee) => !(bool) fee["IsAtCost"] && !(bool) fee["IsDeposit"] && Due(fee) > 0;

		public Result GetOverpaymentBalance(ref decimal balance, CDRProductFamily family)
		{
			balance = -(decimal) Row["TotalOverpayments"];
			return Result.Success;
		}

		public Result GetAllBalances(decimal[] amounts, APFeeBalanceFlags flags, int[] keys, CDRProductFamily family)
		{
			List<int> feeKeys = keys.Where(k => k > 1).ToList();
			if (flags.HasFlag(APFeeBalanceFlags.BalByKeys))
				amounts[4] = Fees(r => feeKeys.Contains((int) r["ApplicationFeeKey"])).Sum(Due);
			if (flags.HasFlag(APFeeBalanceFlags.FeesAllAdjustments))
				amounts[1] = Fees(r => feeKeys.Contains((int) r["AdjustsFeeKey"]) && !(bool) r["IsWaived"]).Sum(r => (decimal) r["TotalAmount"]);
			return Result.Success;
		}

		public Result GetUnpaidFees(out DataSet fees, CDRProductFamily family) => GetUnpaidFees(out fees, family, false, false);

		public Result GetUnpaidFees(out DataSet fees, CDRProductFamily family, bool atCost, bool deposits)
		{
			fees = Set(Listing("Fee", Fees(r => Due(r) > 0 && (atCost || !(bool) r["IsAtCost"]) && (deposits || !(bool) r["IsDeposit"])), FeeColumns));
			return Result.Success;
		}

		public Result GetUnpaidAtCostFees(ref DataSet fees, CDRProductFamily family)
		{
			fees = Set(Listing("Fee", Fees(r => (bool) r["IsAtCost"] && Due(r) > 0), FeeColumns));
			return Result.Success;
		}

		public Result GetPaidFees(out DataSet fees, CDRProductFamily family)
		{
			fees = Set(Listing("Fee", Fees(r => (decimal) r["TotalPaidAmount"] > 0 || (decimal) r["TotalPaidAtCost"] > 0), FeeColumns));
			return Result.Success;
		}

		public Result GetWaivableFees(out DataSetPager fees, CDRProductFamily family)
		{
			fees = Pager(Listing("Fee", Fees(r => IsRegularUnpaid(r) && (bool) Store.Find("FeeType", "FeeTypeKey", r["FeeType"])["IsWaivable"]), FeeColumns));
			return Result.Success;
		}

		private DataSetPager Payments(string status) =>
			Pager(Listing("Payment", Store.Rows("Payment", r => (int) r["ApplicationKey"] == ApplicationKey && (string) r["Status"] == status), PaymentColumns));

		public Result GetAwaitingFeePayments(out DataSetPager payments, CDRProductFamily family)
		{
			payments = Payments("Awaiting");
			return Result.Success;
		}

		public Result GetPaidFeePayments(out DataSetPager payments, CDRProductFamily family)
		{
			payments = Payments("Paid");
			return Result.Success;
		}

		/// <summary>The deposits that still hold a balance.</summary>
		public DataTable Deposits => Listing("Fee", Fees(r => (bool) r["IsDeposit"] && (decimal) r["DepositBalance"] > 0), "ApplicationFeeKey", "FeeDescription", "DepositBalance");

		/// <summary>Clears each deposit's balance to the transaction's budget number.</summary>
		public Result ClearDeposits(ArrayList feeKeys, IFeeTransaction transaction)
		{
			DataRow application = Row;
			foreach (int key in feeKeys)
			{
				DataRow deposit = Store.Find("Fee", "ApplicationFeeKey", key);
				decimal balance = (decimal) deposit["DepositBalance"];
				deposit["DepositBalance"] = 0m;
				application["TotalDeposits"] = (decimal) application["TotalDeposits"] - balance;
				((FeeTransaction) transaction).Journal("ClearDeposit", ApplicationKey, balance, key);
			}
			return LoadByKey();
		}
	}

	public interface IFee : IComponent
	{
		int ApplicationFeeKey { get; set; }
		int AccountKey { get; set; }
		IApplication Application { get; }
		BudgetNumber BudgetNumber { get; }
		BudgetNumber SourceBudgetNumber { get; }
		CDRProductFamily CDRProductFamily { get; set; }
		string FeeCode { get; set; }
		string FeeDescription { get; set; }
		FeeStatus FeeStatus { get; set; }
		int FeeType { get; set; }
		FeeTypeVersion FeeTypeVersion { get; }
		bool IsHiddenInApplication { get; set; }
		bool IsRefundable { get; }
		bool IsWaivable { get; }
		bool IsWaived { get; set; }
		int LineItemKey { get; }
		double Quantity { get; set; }
		decimal Value { get; set; }
		decimal TotalAmount { get; set; }
		decimal TotalPaidAmount { get; }
		decimal TotalPaidAtCost { get; }
		decimal TotalUnpaidPenaltyAmount { get; }
		Result LoadByKey();
		void Clear();
		void CopyFrom(object other, bool deep);
	}

	public class Fee : Component, IFee
	{
		public static string SClassName() => typeof(Fee).FullName;

		protected override string Table => "Fee";
		protected override string Key => "ApplicationFeeKey";

		public int ApplicationFeeKey { get; set; }
		public int AccountKey { get; set; }
		public IApplication Application { get; set; } = new Application();
		public BudgetNumber BudgetNumber { get; set; } = new BudgetNumber();
		public BudgetNumber SourceBudgetNumber { get; set; } = new BudgetNumber();
		public CDRProductFamily CDRProductFamily { get; set; } = CDRProductFamily.Planning;
		public string FeeCode { get; set; } = "";
		public string FeeDescription { get; set; } = "";
		public string FeeGroup { get; set; } = "";
		public FeeStatus FeeStatus { get; set; }
		public int FeeType { get; set; } = 1;
		public FeeTypeVersion FeeTypeVersion { get; set; } = new FeeTypeVersion();
		public bool IsHiddenInApplication { get; set; }
		public bool IsRefundable { get; set; }
		public bool IsWaivable { get; set; }
		public bool IsWaived { get; set; }
		public bool IsAtCost { get; set; }
		public bool IsDeposit { get; set; }
		public int LineItemKey => 1;
		public double Quantity { get; set; }
		public decimal Value { get; set; }
		public decimal TotalAmount { get; set; }
		public decimal TotalPaidAmount { get; set; }
		public decimal TotalPaidAtCost { get; set; }
		public decimal TotalUnpaidPenaltyAmount => 0m;
		public string Comments { get; set; } = "";

		protected override void Read(DataRow row)
		{
			base.Read(row);
			Application = new Application { ApplicationKey = (int) row["ApplicationKey"] };
			BudgetNumber = new BudgetNumber { Code = (string) row["BudgetNumber"] };
			DataRow type = Store.Find("FeeType", "FeeTypeKey", FeeType);
			if (type != null)
			{
				IsRefundable = (bool) type["IsRefundable"];
				IsWaivable = (bool) type["IsWaivable"];
				FeeTypeVersion = FeeTypeVersion.Of(type);
			}
		}

		protected override void Write(DataRow row)
		{
			base.Write(row);
			row["ApplicationKey"] = Application.ApplicationKey;
			row["BudgetNumber"] = BudgetNumber.Code;
			if (FeeStatus == FeeStatus.FeeNotPaid) row["FeeStatus"] = FeeStatus.Unpaid.ToString();
		}

		/// <summary>Adds what was paid on a fee row (or takes it off, for a negative amount).</summary>
		internal static void Pay(DataRow fee, decimal amount, string column = "TotalPaidAmount")
		{
			fee[column] = (decimal) fee[column] + amount;
			if (!(bool) fee["IsWaived"]) fee["FeeStatus"] = (Welririx.CDR.Application.Due(fee) <= 0 ? FeeStatus.Paid : FeeStatus.Unpaid).ToString();
		}
	}

	/// <summary>What a payment records of the card, check or escrow account it was made with.</summary>
	public interface IPaymentDetails : IComponent
	{
		IEscrowAccount EscrowAccount { get; set; }
		string CardAuthorization { get; set; }
		string CardBank { get; set; }
		DateTime CardExpirationDate { get; set; }
		string CardholderName { get; set; }
		string CardNumber { get; set; }
		string CardType { get; set; }
		string CheckAccountholderName { get; set; }
		string CheckIssuingBank { get; set; }
		string CheckNumber { get; set; }
		string CheckwriterID { get; set; }
		Result LoadByKey();
		void Clear();
		void CopyFrom(object other);
	}

	public interface IFeePayment : IPaymentDetails
	{
		int PaymentKey { get; set; }
		ApplicationPaymentMethod PaymentMethod { get; set; }
		decimal PaymentAmount { get; set; }
		decimal AmountConfirmed { get; set; }
		DateTime PaymentDateTime { get; set; }
		IApplication Application { get; }
		IContact Contact { get; }
		Employee TakenBy { get; set; }
		Result GetFeesPaidByPaymentKey(out DataSet fees);
		DataProvider GetProvider();
	}

	public class FeePayment : Component, IFeePayment
	{
		protected override string Table => "Payment";
		protected override string Key => "PaymentKey";

		public int PaymentKey { get; set; }
		public int ApplicantKey { get; set; }
		public ApplicationPaymentMethod PaymentMethod { get; set; }
		public decimal PaymentAmount { get; set; }
		public decimal AmountConfirmed { get; set; }
		public DateTime PaymentDateTime { get; set; }
		public string Status { get; set; } = "";
		public decimal OverpaymentAmount { get; set; }
		public IApplication Application { get; set; } = new Application();
		public IContact Contact { get; set; } = new Contact();
		public IEscrowAccount EscrowAccount { get; set; } = new EscrowAccount();
		public Employee TakenBy { get; set; } = new Employee();
		public string CardAuthorization { get; set; } = "";
		public string CardBank { get; set; } = "";
		public DateTime CardExpirationDate { get; set; }
		public string CardholderName { get; set; } = "";
		public string CardNumber { get; set; } = "";
		public string CardType { get; set; } = "";
		public string CheckAccountholderName { get; set; } = "";
		public string CheckIssuingBank { get; set; } = "";
		public string CheckNumber { get; set; } = "";
		public string CheckwriterID { get; set; } = "";
		public string Comments { get; set; } = "";

		protected override void Read(DataRow row)
		{
			base.Read(row);
			Application = new Application { ApplicationKey = (int) row["ApplicationKey"] };
			Contact = new Contact { ContactKey = (int) row["ContactKey"] };
			EscrowAccount = new EscrowAccount { AccountNumber = (string) row["EscrowAccountNumber"] };
			TakenBy = new Employee { Name = (string) row["TakenBy"] };
		}

		protected override void Write(DataRow row)
		{
			base.Write(row);
			row["ApplicationKey"] = Application.ApplicationKey;
			row["ContactKey"] = Contact.ContactKey;
			row["EscrowAccountNumber"] = EscrowAccount.AccountNumber ?? "";
			row["TakenBy"] = TakenBy?.Name ?? "";
		}

		/// <summary>What the payment paid on each fee: fee key, description, budget number, amount.</summary>
		public Result GetFeesPaidByPaymentKey(out DataSet fees)
		{
			DataTable paid = new DataTable();
			paid.Columns.Add("ApplicationFeeKey", typeof(int));
			paid.Columns.Add("FeeDescription", typeof(string));
			paid.Columns.Add("BudgetNumber", typeof(string));
			paid.Columns.Add("Amount", typeof(decimal));
			foreach (DataRow row in Store.Rows("FeePaid", r => (int) r["PaymentKey"] == PaymentKey))
			{
				DataRow fee = Store.Find("Fee", "ApplicationFeeKey", row["ApplicationFeeKey"]);
				paid.Rows.Add(row["ApplicationFeeKey"], fee["FeeDescription"], fee["BudgetNumber"], row["Amount"]);
			}
			fees = new DataSet();
			fees.Tables.Add(paid);
			return Result.Success;
		}

		public DataProvider GetProvider() => new DataProvider();

		/// <summary>Takes what the payment paid off its fees, and the overpayment credit it made off the application; gives an escrow payment back to its account.</summary>
		internal void Undo()
		{
			if (PaymentMethod == ApplicationPaymentMethod.Escrow) Welririx.Resources.EscrowAccount.AddToBalance(EscrowAccount.AccountNumber, PaymentAmount);
			foreach (DataRow paid in Store.Rows("FeePaid", r => (int) r["PaymentKey"] == PaymentKey))
				Fee.Pay(Store.Find("Fee", "ApplicationFeeKey", paid["ApplicationFeeKey"]), -(decimal) paid["Amount"]);
			Planning.PlanningApplication.AddOverpayments(Store.Find("Application", "ApplicationKey", Application.ApplicationKey), -OverpaymentAmount);
		}
	}

	public interface IFeeTransaction : IComponent
	{
		decimal Amount { get; set; }
		IApplication Application { get; set; }
	}

	/// <summary>A journal entry: what was done to the fees or the credit, why, and on whose authority.</summary>
	public class FeeTransaction : Component, IFeeTransaction
	{
		public static string SClassName() => typeof(FeeTransaction).FullName;

		protected override string Table => "FeeTransaction";
		protected override string Key => "TransactionKey";

		public int TransactionKey { get; set; }
		public decimal Amount { get; set; }
		public IApplication Application { get; set; } = new Application();
		public string Reason { get; set; } = "";
		public string Authorization { get; set; } = "";
		public string Comments { get; set; } = "";
		public string BudgetNumber { get; set; } = "";

		/// <summary>Stores an entry with this transaction's reason, authorization, comments and budget number.</summary>
		internal void Journal(string kind, int applicationKey, decimal amount, int feeKey = 0, int paymentKey = 0, string supervisor = "")
		{
			DataRow row = Store.NewRow("FeeTransaction", "TransactionKey");
			object key = row["TransactionKey"];
			Write(row);
			row["TransactionKey"] = key;
			row["Kind"] = kind;
			row["ApplicationKey"] = applicationKey;
			row["Amount"] = amount;
			row["ApplicationFeeKey"] = feeKey;
			row["PaymentKey"] = paymentKey;
			row["Supervisor"] = supervisor ?? "";
			row["TransactionDateTime"] = ServerApplication.GetDateNow();
		}
	}
}

namespace Welririx.CDRBusiness
{
	using Welririx.CDR;

	public interface IRefundTransaction
	{
		int RefundTransactionNumber { get; set; }
		decimal RefundAmount { get; }
		DateTime TransactionDateTime { get; }
		IContact Contact { get; }
		Result LoadByKey();
	}

	public class RefundTransaction : Component, IRefundTransaction
	{
		public static string SClassName() => typeof(RefundTransaction).FullName;

		protected override string Table => "RefundTransaction";
		protected override string Key => "RefundTransactionNumber";

		public int RefundTransactionNumber { get; set; }
		public decimal RefundAmount { get; set; }
		public DateTime TransactionDateTime { get; set; }
		public IContact Contact { get; set; } = new Contact();

		protected override void Read(DataRow row)
		{
			base.Read(row);
			Contact = new Contact { ContactKey = (int) row["ContactKey"] };
		}
	}
}

namespace Welririx.Billing
{
	using Welririx.Resources;

	// CDR Billing: the applets reach these only behind its licence, which the stand-in never grants.
	public enum PenaltyRunType { Apply, WaivePenalty }

	public interface IAccount
	{
		int AccountKey { get; set; }
		string Number { get; }
		Result Load();
	}

	public interface ILineItem
	{
		int LineItemKey { get; set; }
		Result LoadByKey();
	}

	public interface IPayment : Welririx.CDR.IPaymentDetails
	{
		int PaymentKey { get; set; }
		string Method { get; set; }
		decimal Amount { get; set; }
		DateTime ReceivedDateTime { get; set; }
		Employee ReceivedBy { get; set; }
		IAccount Account { get; }
	}
}
