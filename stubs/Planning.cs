// Part of the stand-in for the Welririx platform, which is not here: the planning application
// component and the fee operations the applets call on it, done on the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.CDR.Core;
using Welririx.CDRBusiness;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Server;
using Welririx.LAMS;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	public interface IPlanningApplication : ICommonApplication
	{
		int PlanningApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		IApplicationType ApplicationType { get; }
		ApplicationStatus PlanApplicationStatus { get; }
		DateTime LastActivityDateTime { get; set; }
		Result LoadByKey();
		Result LoadByID();
		Result Update();
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
		Result ProcessNextState();
		Result AddFee(IFee fee, string feeCode);
		Result GetFeeTypeInfo(ref IFee fee);
		Result WaiveFees(ArrayList feeKeys, string comment, bool hideInApplication);
		Result RecalculateFees(ArrayList feeKeys);
		Result VoidPayment(IFeePayment payment);
		Result ReversePayment(IFeePayment payment, IFeeTransaction journal);
		Result ReversePaymentBilling(Welririx.Billing.IPayment payment);
		Result ConfirmPayment(IFeePayment payment);
		Result RefundFee(IFee fee, IFeeTransaction transaction, ISupervisorApproval approval);
		Result RefundOverpayments(ref IRefundTransaction refund, IApplicant applicant, IFeeTransaction transaction, ISupervisorApproval approval);
		Result TransferOverPayments(IPlanningApplication to, IFeeTransaction transaction);
		Result ApplyRegularPayments(IApplicant applicant, ComponentList payments, ComponentList fees, ISupervisorApproval approval);
		Result PaySelectedAtCostFees(IApplicant applicant, ComponentList fees);
		Result ApplySourceBudgetPayments(IApplicant applicant, Hashtable budgetPayments, ComponentList fees);
	}

	public class PlanningApplication : Component, IPlanningApplication
	{
		public static string SClassName() => typeof(PlanningApplication).FullName;

		protected override string Table => "Application";
		protected override string Key => "ApplicationKey";

		public int ApplicationKey { get; set; }
		public int PlanningApplicationKey { get => ApplicationKey; set => ApplicationKey = value; }
		public string ApplicationNumber { get; set; } = "";
		public string Description { get; set; } = "";
		public DateTime LastActivityDateTime { get; set; }
		public IApplicationType ApplicationType { get; set; } = new ApplicationTypeInfo();
		public IApplicationType CommonApplicationType => ApplicationType;
		public ApplicationStatus PlanApplicationStatus { get; set; } = new ApplicationStatus();
		public IApplication Application { get; set; } = new Application();

		public IEnumerable<ICommonApplicant> Applicants =>
			Store.Rows("Applicant", r => (int) r["ApplicationKey"] == ApplicationKey).Select(r =>
			{
				Applicant applicant = new Applicant { ApplicantKey = (int) r["ApplicantKey"] };
				applicant.LoadByKey();
				return applicant;
			}).ToList();

		protected override void Read(DataRow row)
		{
			base.Read(row);
			ApplicationType = new ApplicationTypeInfo { ApplicationTypeKey = (int) row["ApplicationTypeKey"] };
			((ApplicationTypeInfo) ApplicationType).LoadByKey();
			PlanApplicationStatus = new ApplicationStatus { Code = (string) row["StatusCode"] };
			Application = new Application { ApplicationKey = ApplicationKey };
			((Application) Application).LoadByKey();
		}

		public Result LoadByID()
		{
			DataRow row = Store.Find("Application", "ApplicationNumber", ApplicationNumber);
			if (row == null) return Result.NoDataFound;
			Read(row);
			return Result.Success;
		}

		public Result BeginTransaction(string name)
		{
			Store.BeginTransaction();
			return Result.Success;
		}

		public Result CommitTransaction(string name)
		{
			Store.CommitTransaction();
			return Result.Success;
		}

		public Result RollBackTransaction(string name)
		{
			Store.RollBackTransaction();
			return Result.Success;
		}

		/// <summary>The application's workflow: none is set up in the store, so there is no next state to go to.</summary>
		public Result ProcessNextState() => Result.Success;

		private DataRow ApplicationRow => Store.Find("Application", "ApplicationKey", ApplicationKey);
		private static DataRow FeeRow(int key) => Store.Find("Fee", "ApplicationFeeKey", key);

		private Result Reload() => ((Application) Application).LoadByKey();

		internal static void AddOverpayments(DataRow application, decimal amount) =>
			application["TotalOverpayments"] = (decimal) application["TotalOverpayments"] + amount;

		#region Fees
		/// <summary>Adds a new fee of a fee type of the application's type, in a fee group defined for it.</summary>
		public Result AddFee(IFee fee, string feeCode)
		{
			Fee newFee = (Fee) fee;
			DataRow type = Store.Find("FeeType", "FeeTypeKey", newFee.FeeType);
			if (Store.Find("FeeGroup", "Code", newFee.FeeGroup) == null) return Result.Failed(2140994, "Invalid fee group");
			if (type == null || (int) type["ApplicationTypeKey"] != ApplicationType.ApplicationTypeKey) return Result.Failed(2140995, "Invalid fee type");
			if (!string.Equals((string) type["FeeGroup"], newFee.FeeGroup, StringComparison.OrdinalIgnoreCase)) return Result.Failed(2140993, "Fee group and fee type are not defined for each other");
			newFee.ApplicationFeeKey = 0;
			newFee.Application = new Application { ApplicationKey = ApplicationKey };
			newFee.FeeCode = feeCode;
			return newFee.Update();
		}

		/// <summary>Fills the fee from its fee type: value, default quantity, bounds, waivable; the amount within the bounds.</summary>
		public Result GetFeeTypeInfo(ref IFee fee)
		{
			DataRow type = Store.Find("FeeType", "FeeTypeKey", fee.FeeType);
			if (type == null) return Result.NoDataFound;
			Fee target = (Fee) fee;
			target.Value = (decimal) type["Value"];
			target.Quantity = (double) type["DefaultQuantity"];
			target.FeeCode = (string) type["FeeCode"];
			target.FeeDescription = (string) type["FeeDescription"];
			target.FeeGroup = (string) type["FeeGroup"];
			target.BudgetNumber.Code = (string) type["BudgetNumber"];
			target.IsWaivable = (bool) type["IsWaivable"];
			target.IsRefundable = (bool) type["IsRefundable"];
			target.FeeTypeVersion = FeeTypeVersion.Of(type);
			target.TotalAmount = target.FeeTypeVersion.Bound(Math.Round(target.Value * (decimal) target.Quantity, 2));
			return Result.Success;
		}

		public Result WaiveFees(ArrayList feeKeys, string comment, bool hideInApplication)
		{
			foreach (int key in feeKeys)
			{
				DataRow fee = FeeRow(key);
				fee["IsWaived"] = true;
				fee["FeeStatus"] = FeeStatus.FeeWaived.ToString();
				fee["WaiveComment"] = comment ?? "";
				fee["IsHiddenInApplication"] = hideInApplication;
			}
			return Result.Success;
		}

		/// <summary>Works each fee's amount out again from its fee type's current value and the fee's quantity.</summary>
		public Result RecalculateFees(ArrayList feeKeys)
		{
			foreach (int key in feeKeys)
			{
				DataRow fee = FeeRow(key);
				DataRow type = Store.Find("FeeType", "FeeTypeKey", fee["FeeType"]);
				fee["Value"] = type["Value"];
				fee["TotalAmount"] = FeeTypeVersion.Of(type).Bound(Math.Round((decimal) type["Value"] * (decimal) (double) fee["Quantity"], 2));
				Fee.Pay(fee, 0m);
			}
			return Result.Success;
		}
		#endregion

		#region Payments
		/// <summary>Records each payment, pays the fees in order (overpayment credit first), keeps what is left as credit.</summary>
		public Result ApplyRegularPayments(IApplicant applicant, ComponentList payments, ComponentList fees, ISupervisorApproval approval)
		{
			Result result = applicant.LoadByKey();
			DataRow application = ApplicationRow;
			decimal credit = (decimal) application["TotalOverpayments"];
			List<FeePayment> recorded = new List<FeePayment>();
			Dictionary<FeePayment, decimal> left = new Dictionary<FeePayment, decimal>();
			foreach (FeePayment payment in payments.ToList())
			{
				payment.PaymentKey = 0;
				payment.Application = new Application { ApplicationKey = ApplicationKey };
				payment.ApplicantKey = applicant.ApplicantKey;
				payment.Contact = applicant.Contact;
				payment.Status = "Awaiting";
				payment.AmountConfirmed = 0m;
				payment.TakenBy = payment.User.Employee;
				result += payment.Update();
				left[payment] = payment.PaymentAmount;
				recorded.Add(payment);
				if (payment.PaymentMethod == ApplicationPaymentMethod.Escrow)
				{
					EscrowAccount.AddToBalance(payment.EscrowAccount.AccountNumber, -payment.PaymentAmount);
					payment.Status = "Paid";
					payment.AmountConfirmed = payment.PaymentAmount;
				}
			}
			foreach (IFee selected in fees.ToList())
			{
				DataRow fee = FeeRow(selected.ApplicationFeeKey);
				decimal due = Math.Min(selected.TotalAmount, Welririx.CDR.Application.Due(fee));
				decimal fromCredit = Math.Max(0m, Math.Min(credit, due));
				credit -= fromCredit;
				due -= fromCredit;
				Fee.Pay(fee, fromCredit);
				foreach (FeePayment payment in recorded.Where(p => left[p] > 0))
				{
					decimal amount = Math.Min(left[payment], due);
					if (amount <= 0) break;
					DataRow paid = Store.NewRow("FeePaid");
					paid["PaymentKey"] = payment.PaymentKey;
					paid["ApplicationFeeKey"] = selected.ApplicationFeeKey;
					paid["Amount"] = amount;
					Fee.Pay(fee, amount);
					left[payment] -= amount;
					due -= amount;
				}
			}
			foreach (FeePayment payment in recorded)
			{
				payment.OverpaymentAmount = left[payment];
				credit += left[payment];
				result += payment.Update();
			}
			application["TotalOverpayments"] = credit;
			return result + Reload();
		}

		/// <summary>Pays the at-cost fees from the application's deposits, oldest deposit first.</summary>
		public Result PaySelectedAtCostFees(IApplicant applicant, ComponentList fees)
		{
			DataRow application = ApplicationRow;
			foreach (IFee selected in fees.ToList())
			{
				DataRow fee = FeeRow(selected.ApplicationFeeKey);
				decimal amount = Math.Min(Math.Min(selected.TotalAmount, Welririx.CDR.Application.Due(fee)), (decimal) application["TotalDeposits"]);
				Fee.Pay(fee, amount, "TotalPaidAtCost");
				application["TotalDeposits"] = (decimal) application["TotalDeposits"] - amount;
				foreach (DataRow deposit in Store.Rows("Fee", r => (int) r["ApplicationKey"] == ApplicationKey && (bool) r["IsDeposit"] && (decimal) r["DepositBalance"] > 0))
				{
					decimal used = Math.Min(amount, (decimal) deposit["DepositBalance"]);
					deposit["DepositBalance"] = (decimal) deposit["DepositBalance"] - used;
					amount -= used;
				}
			}
			return Reload();
		}

		/// <summary>Payments from source budget numbers; its only caller in the fee module is never called.</summary>
		public Result ApplySourceBudgetPayments(IApplicant applicant, Hashtable budgetPayments, ComponentList fees) =>
			throw new NotImplementedException("Source budget payments are not part of the stand-in platform");

		private FeePayment LoadPayment(IFeePayment payment, string status, out Result result)
		{
			FeePayment loaded = new FeePayment { PaymentKey = payment.PaymentKey };
			result = loaded.LoadByKey();
			if (result.IsSuccess && loaded.Status != status) result = Result.Failed(2140980, "The payment is not " + status.ToLower());
			return loaded;
		}

		public Result VoidPayment(IFeePayment payment)
		{
			FeePayment loaded = LoadPayment(payment, "Awaiting", out Result result);
			if (result.HasFailed || result.IsNoDataFound) return result;
			loaded.Undo();
			loaded.Status = "Voided";
			return loaded.Update() + Reload();
		}

		public Result ReversePayment(IFeePayment payment, IFeeTransaction journal)
		{
			FeePayment loaded = LoadPayment(payment, "Paid", out Result result);
			if (result.HasFailed || result.IsNoDataFound) return result;
			loaded.Undo();
			loaded.Status = "Reversed";
			((FeeTransaction) journal).Journal("Reverse", ApplicationKey, loaded.PaymentAmount, 0, loaded.PaymentKey);
			return loaded.Update() + Reload();
		}

		public Result ReversePaymentBilling(Welririx.Billing.IPayment payment) =>
			throw new NotSupportedException("CDR Billing is not part of the stand-in platform");

		/// <summary>Stores the amount confirmed; a payment confirmed in full is paid.</summary>
		public Result ConfirmPayment(IFeePayment payment)
		{
			FeePayment loaded = LoadPayment(payment, "Awaiting", out Result result);
			if (result.HasFailed || result.IsNoDataFound) return result;
			loaded.AmountConfirmed = payment.AmountConfirmed;
			if (loaded.AmountConfirmed >= loaded.PaymentAmount) loaded.Status = "Paid";
			return loaded.Update();
		}
		#endregion

		#region Refunds and transfers
		public Result RefundFee(IFee fee, IFeeTransaction transaction, ISupervisorApproval approval)
		{
			DataRow row = FeeRow(fee.ApplicationFeeKey);
			string paid = (decimal) row["TotalPaidAtCost"] != 0 ? "TotalPaidAtCost" : "TotalPaidAmount";
			row[paid] = (decimal) row[paid] - fee.TotalAmount;
			((FeeTransaction) transaction).Journal("Refund", ApplicationKey, fee.TotalAmount, fee.ApplicationFeeKey, 0, approval.Supervisor.UserName);
			return Reload();
		}

		public Result RefundOverpayments(ref IRefundTransaction refund, IApplicant applicant, IFeeTransaction transaction, ISupervisorApproval approval)
		{
			Result result = applicant.LoadByKey();
			if (result.HasFailed || result.IsNoDataFound) return result;
			AddOverpayments(ApplicationRow, -transaction.Amount);
			DataRow row = Store.NewRow("RefundTransaction", "RefundTransactionNumber");
			row["ApplicationKey"] = ApplicationKey;
			row["ContactKey"] = applicant.Contact.ContactKey;
			row["RefundAmount"] = transaction.Amount;
			row["TransactionDateTime"] = ServerApplication.GetDateNow();
			((FeeTransaction) transaction).Journal("RefundOverpayment", ApplicationKey, transaction.Amount, 0, 0, approval.Supervisor.UserName);
			refund.RefundTransactionNumber = (int) row["RefundTransactionNumber"];
			return refund.LoadByKey() + Reload();
		}

		public Result TransferOverPayments(IPlanningApplication to, IFeeTransaction transaction)
		{
			PlanningApplication target = (PlanningApplication) to;
			if (target.ApplicationRow == null) return Result.Failed(2140981, "The application to transfer to is not found");
			AddOverpayments(ApplicationRow, -transaction.Amount);
			AddOverpayments(target.ApplicationRow, transaction.Amount);
			((FeeTransaction) transaction).Journal("TransferOut", ApplicationKey, transaction.Amount);
			((FeeTransaction) transaction).Journal("TransferIn", target.ApplicationKey, transaction.Amount);
			return target.Reload() + Reload();
		}
		#endregion
	}
}
