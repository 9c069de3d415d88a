// Part of the backend server stand-in: the loan (Bravalor) applications dealers submit through
// SubmitLoanBravalor; each gets an order ID.
namespace Stubs.Server
{
    public sealed class LoanOrder
    {
        public string OrderID { get; set; } = "";
        /// <summary>UserID of the dealer that submitted it.</summary>
        public string UserID { get; set; } = "";
        public string Name { get; set; } = "";
        public string MobileNumber { get; set; } = "";
        public DateTime Time { get; set; }
    }

    public sealed partial class ServerState
    {
        public List<LoanOrder> LoanOrders { get; } = new List<LoanOrder>();

        /// <summary>The loan orders a dealer submitted (a copy, for tests).</summary>
        public List<LoanOrder> LoanOrdersOf(string userId)
        {
            lock (Sync)
            {
                return LoanOrders.Where(o => string.Equals(o.UserID, userId, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }
    }
}
