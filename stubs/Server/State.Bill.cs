// Part of the backend server stand-in: the bill payments dealers made and the payee accounts the
// stand-in's payees know (what ValidateBillPayment looks up). Seeded from "billPayments" and
// "billAccounts" in data/seed.json; every payment is also a Transaction of type "Bill".
namespace Stubs.Server
{
    /// <summary>
    /// One bill payment. It is posted to the payee PostMinutes after it was made; until then the
    /// dealer may cancel it.
    /// </summary>
    public sealed class BillPayment
    {
        public const int PostMinutes = 30;

        public string BillID { get; set; } = "";
        /// <summary>UserID of the dealer who paid.</summary>
        public string UserID { get; set; } = "";
        public DateTime Time { get; set; }
        public string PayeeCode { get; set; } = "";
        public string PayeeName { get; set; } = "";
        public string Image { get; set; } = "";
        /// <summary>The server's own reference of the payment.</summary>
        public string Reference { get; set; } = "";
        public string Reference1 { get; set; } = "";
        public string Reference2 { get; set; } = "";
        public string Mobile { get; set; } = "";
        public decimal Amount { get; set; }
        /// <summary>S once paid, F when it failed or was cancelled (Reason says which).</summary>
        public string Status { get; set; } = "S";
        public string Reason { get; set; } = "";
        public string Remark { get; set; } = "";

        public DateTime PostTime
        {
            get { return Time.AddMinutes(PostMinutes); }
        }

        public BillPayment Clone()
        {
            return (BillPayment)MemberwiseClone();
        }
    }

    /// <summary>An account a payee knows, by its first reference.</summary>
    public sealed class BillAccount
    {
        public string Payee { get; set; } = "";
        public string Reference1 { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public sealed partial class ServerState
    {
        public List<BillPayment> BillPayments { get; } = new List<BillPayment>();
        public List<BillAccount> BillAccounts { get; } = new List<BillAccount>();

        /// <summary>Records a payment and its sale (a Transaction of type "Bill", same ID and status).</summary>
        public void AddBillPayment(BillPayment bill)
        {
            BillPayments.Add(bill);
            Transactions.Add(new Transaction
            {
                ID = bill.BillID,
                UserID = bill.UserID,
                Time = bill.Time,
                Type = "Bill",
                Product = bill.PayeeCode,
                ProductName = bill.PayeeName,
                Image = bill.Image,
                Amount = bill.Amount,
                Status = bill.Status,
            });
        }

        // ---- hooks for tests (each takes the lock itself) ----

        /// <summary>Copies of a dealer's bill payments, newest first.</summary>
        public List<BillPayment> GetBillPayments(string userId)
        {
            lock (Sync)
            {
                return BillPayments.Where(b => string.Equals(b.UserID, userId, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(b => b.Time).Select(b => b.Clone()).ToList();
            }
        }
    }
}
