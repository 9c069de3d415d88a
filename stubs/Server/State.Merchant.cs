// Part of the backend server stand-in: the customer-visit (MyLokasi merchant) state. A customer is
// registered once, by any dealer, and is known by its CustomerGUID (the QR the app shows); each
// check-in is a visit kept for the dealer that scanned the customer.
namespace Stubs.Server
{
    public sealed class MLCustomer
    {
        public string CustomerGUID { get; set; } = "";
        public string Name { get; set; } = "";
        public string Contact { get; set; } = "";
        public string IC { get; set; } = "";
        /// <summary>The IC photo as the app sent it (Base64).</summary>
        public string ImageBase64 { get; set; } = "";
        /// <summary>UserID of the dealer that registered the customer.</summary>
        public string RegisteredBy { get; set; } = "";
        public DateTime Registered { get; set; }
    }

    public sealed class MLVisit
    {
        public string CustomerGUID { get; set; } = "";
        /// <summary>UserID of the dealer the customer visited.</summary>
        public string UserID { get; set; } = "";
        public DateTime Time { get; set; }
        /// <summary>0 when no reading (or one outside the picker's numbers) was sent.</summary>
        public decimal Temperature { get; set; }
    }

    public sealed partial class ServerState
    {
        public List<MLCustomer> Customers { get; } = new List<MLCustomer>();
        public List<MLVisit> Visits { get; } = new List<MLVisit>();

        public MLCustomer? FindCustomer(string customerGuid)
        {
            return Customers.FirstOrDefault(c => string.Equals(c.CustomerGUID, customerGuid.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The visits made to a dealer, oldest first (a copy, for tests).</summary>
        public List<MLVisit> VisitsTo(string userId)
        {
            lock (Sync)
            {
                return Visits.Where(v => string.Equals(v.UserID, userId, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }
    }
}
