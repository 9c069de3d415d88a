// Part of the backend server stand-in: the dealer module's bill payment functions
// (ValidateBillPayment, SubmitBillPayment, GetBillPaymentHistoryEndLess, CancelBillPayment). The
// payees are the entries of /text/billpay_list.txt (seed "billPayees"); a payee with
// validateaccount 1 only takes the accounts listed for it in "billAccounts".
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule
    {
        private const int BillHistoryPageSize = 5;

        partial void RegisterBill()
        {
            Functions["ValidateBillPayment"] = Logged(ValidateBillPayment);
            Functions["SubmitBillPayment"] = Logged(SubmitBillPayment);
            Functions["GetBillPaymentHistoryEndLess"] = Logged(GetBillPaymentHistoryEndLess);
            Functions["CancelBillPayment"] = Logged(CancelBillPayment);
        }

        /// <summary>
        /// Fields: Payee, Reference1, Reference2, Mobile, Amount, Remark (as SubmitBillPayment).
        /// Data.AccountName s: the name the payee holds the account under.
        /// </summary>
        private Reply ValidateBillPayment(FormData form, Dealer dealer)
        {
            JsonNode? payee = FindPayee(form.Get("Payee"));
            if (payee == null)
            {
                return Reply.Fail("Invalid payee");
            }
            BillAccount? account = FindBillAccount(payee, form.Get("Reference1"));
            if (account == null)
            {
                return Reply.Fail("Account " + form.Get("Reference1").Trim() + " not found");
            }
            return Reply.Ok(new JsonObject { ["AccountName"] = account.Name });
        }

        /// <summary>
        /// Fields: Payee, Reference1, Reference2, ExternalReference, Mobile, Amount ("#####.00", so
        /// ".50" is 0.50), Remark. The amount less the dealer's rate (BillCostFor) is taken from the
        /// balance at once. Data.BillPayment
        /// {BillID, Time, PayeeCode, PayeeName, Reference, DealerNumber, Reference1, Reference2,
        /// Status, Reason, Remark s, Amount d}.
        /// </summary>
        private Reply SubmitBillPayment(FormData form, Dealer dealer)
        {
            JsonNode? payee = FindPayee(form.Get("Payee"));
            if (payee == null)
            {
                return Reply.Fail("Invalid payee");
            }
            string reference1 = form.Get("Reference1").Trim();
            if (reference1.Length == 0)
            {
                return Reply.Fail("Invalid reference");
            }
            if (!TryParseAmount(form.Get("Amount"), out decimal amount))
            {
                return Reply.Fail("Invalid amount");
            }
            if (IsValidatingPayee(payee) && FindBillAccount(payee, reference1) == null)
            {
                return Reply.Fail("Account " + reference1 + " not found");
            }
            decimal cost = State.BillCostFor(dealer, (string)payee["code"]!, amount);
            if (cost > dealer.Balance)
            {
                return Reply.Fail("Insufficient balance");
            }

            dealer.Balance -= cost;
            DateTime now = State.Now;
            BillPayment bill = new BillPayment
            {
                BillID = Guid.NewGuid().ToString().ToUpperInvariant(),
                UserID = dealer.UserID,
                // To the second, as the history's LastReceived cursor is.
                Time = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)),
                PayeeCode = (string)payee["code"]!,
                PayeeName = (string)payee["name"]!,
                Image = (string)payee["image"]!,
                Reference = "BP" + (State.BillPayments.Count + 100001).ToString(CultureInfo.InvariantCulture),
                Reference1 = reference1,
                Reference2 = form.Get("Reference2").Trim(),
                Mobile = form.Get("Mobile").Trim(),
                Amount = amount,
                Status = "S",
                Remark = form.Get("Remark").Trim(),
            };
            State.AddBillPayment(bill);
            return Reply.Ok(new JsonObject { ["BillPayment"] = BillJson(bill) });
        }

        /// <summary>
        /// Field: LastReceived ("yyyy-MM-dd HH:mm:ss"). Data.Payments: the dealer's payments made
        /// before that time, newest first, at most BillHistoryPageSize; each {BillID, Time,
        /// Processed (the posting time, "" until posted), PayeeCode, PayeeName, DealerNumber,
        /// Reference, Reference1, Reference2, Image, Status, Reason, Remark s, Amount d}.
        /// </summary>
        private Reply GetBillPaymentHistoryEndLess(FormData form, Dealer dealer)
        {
            if (!TryParseDate(form.Get("LastReceived"), out DateTime last))
            {
                return Reply.Fail("Invalid date");
            }
            JsonArray payments = new JsonArray();
            foreach (BillPayment bill in State.BillPayments
                .Where(b => string.Equals(b.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase) && b.Time < last)
                .OrderByDescending(b => b.Time).Take(BillHistoryPageSize))
            {
                JsonObject item = BillJson(bill);
                item["Processed"] = bill.Status == "S" && bill.PostTime <= State.Now ? Time(bill.PostTime) : "";
                item["Image"] = bill.Image;
                payments.Add(item);
            }
            return Reply.Ok(new JsonObject { ["Payments"] = payments });
        }

        /// <summary>
        /// Field: BillID. Only a successful payment not yet posted to the payee can be cancelled;
        /// it turns F (Reason "Cancelled") and what it was charged goes back to the balance.
        /// Data.Message s.
        /// </summary>
        private Reply CancelBillPayment(FormData form, Dealer dealer)
        {
            BillPayment? bill = State.BillPayments.FirstOrDefault(b => string.Equals(b.BillID, form.Get("BillID").Trim(), StringComparison.OrdinalIgnoreCase)
                && string.Equals(b.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase));
            if (bill == null)
            {
                return Reply.Fail("Bill payment not found");
            }
            if (bill.Status != "S" || bill.PostTime <= State.Now)
            {
                return Reply.Fail("Bill payment " + bill.Reference + " can no longer be cancelled");
            }
            bill.Status = "F";
            bill.Reason = "Cancelled";
            dealer.Balance += bill.Cost;
            Transaction? sale = State.Transactions.FirstOrDefault(t => t.ID == bill.BillID);
            if (sale != null)
            {
                sale.Status = bill.Status;
            }
            return Reply.Ok(Message("Bill payment " + bill.Reference + " cancelled"));
        }

        private JsonNode? FindPayee(string code)
        {
            return State.BillPayees.FirstOrDefault(p => string.Equals((string?)p?["code"], code.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsValidatingPayee(JsonNode payee)
        {
            return payee["validateaccount"]?.GetValue<int>() == 1;
        }

        private BillAccount? FindBillAccount(JsonNode payee, string reference1)
        {
            return State.BillAccounts.FirstOrDefault(a => string.Equals(a.Payee, (string?)payee["code"], StringComparison.OrdinalIgnoreCase)
                && a.Reference1 == reference1.Trim());
        }

        private JsonObject BillJson(BillPayment bill)
        {
            return new JsonObject
            {
                ["BillID"] = bill.BillID,
                ["Time"] = Time(bill.Time),
                ["PayeeCode"] = bill.PayeeCode,
                ["PayeeName"] = bill.PayeeName,
                ["Reference"] = bill.Reference,
                ["DealerNumber"] = State.FindDealer(bill.UserID)?.FirstNumber ?? "",
                ["Reference1"] = bill.Reference1,
                ["Reference2"] = bill.Reference2,
                ["Status"] = bill.Status,
                ["Reason"] = bill.Reason,
                ["Remark"] = bill.Remark,
                ["Amount"] = bill.Amount,
            };
        }
    }
}
