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
        /// <summary>What the dealer was charged: the amount less the dealer's rate for the payee.</summary>
        public decimal Cost { get; set; }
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

        /// <summary>
        /// What the dealer pays for a bill of this amount: the amount less its "Bill Payments" rate
        /// for the payee (RatesOf, as the Rates page lists it), "A" in RM, "R" in percent.
        /// </summary>
        public decimal BillCostFor(Dealer dealer, string payeeCode, decimal amount)
        {
            DealerRate? rate = RatesOf(dealer).FirstOrDefault(r => string.Equals(r.ProductType, "Bill Payments", StringComparison.OrdinalIgnoreCase)
                && string.Equals(r.OperatorCode, payeeCode, StringComparison.OrdinalIgnoreCase));
            return rate == null ? amount : rate.RateType == "A" ? amount - rate.Rate : Math.Round(amount * (100 - rate.Rate) / 100, 2);
        }

        /// <summary>
        /// Records a payment, charged as BillCostFor says, and its sale (a Transaction of type
        /// "Bill", same ID and status, earning what the rate takes off).
        /// </summary>
        public void AddBillPayment(BillPayment bill)
        {
            bill.Cost = BillCostFor(FindDealer(bill.UserID) ?? new Dealer(), bill.PayeeCode, bill.Amount);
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
                Profit = bill.Amount - bill.Cost,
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
