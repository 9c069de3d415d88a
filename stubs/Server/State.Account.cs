// Part of the backend server stand-in: the dealers' rates that GetDealerPercentage (dealer.asmx)
// lists besides the operators' reloadRates (State.Reload.cs): the bill payees' ones, seeded from the
// "rates" key of data/seed.json.
namespace Stubs.Server
{
    /// <summary>
    /// One commission rate. An entry with an empty UserID is every dealer's; an entry for a dealer
    /// takes its place for the same ProductType and OperatorCode.
    /// </summary>
    public sealed class DealerRate
    {
        public string UserID { get; set; } = "";
        /// <summary>The app's rate table: "Flexi Topup", "International", "Softpin" or "Bill Payments".</summary>
        public string ProductType { get; set; } = "";
        /// <summary>An operator code of operator_list.txt or a payee code of billpay_list.txt.</summary>
        public string OperatorCode { get; set; } = "";
        /// <summary>"R" a percentage of the amount, "A" a fixed amount in RM.</summary>
        public string RateType { get; set; } = "R";
        public decimal Rate { get; set; }
    }

    public sealed partial class ServerState
    {
        public List<DealerRate> Rates { get; } = new List<DealerRate>();

        /// <summary>The rates that apply to a dealer (callers hold Sync).</summary>
        public List<DealerRate> RatesOf(Dealer dealer)
        {
            List<DealerRate> own = Rates.Where(r => string.Equals(r.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase)).ToList();
            List<DealerRate> result = Rates.Where(r => r.UserID.Length == 0
                && !own.Any(o => string.Equals(o.ProductType, r.ProductType, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(o.OperatorCode, r.OperatorCode, StringComparison.OrdinalIgnoreCase))).ToList();
            result.AddRange(own);
            return result;
        }
    }
}
