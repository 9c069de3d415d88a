// Part of the backend server stand-in: fills the in-memory state from data/seed.json (compiled in)
// or from the file given with "--seed <path>".
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public static class Seed
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
        };

        public static ServerState Load(string? path)
        {
            string json = string.IsNullOrEmpty(path) ? ReadEmbedded() : File.ReadAllText(path);
            JsonNode root = JsonNode.Parse(json) ?? throw new InvalidDataException("The seed is empty.");

            ServerState state = new ServerState();
            state.Settings = Read<ServerSettings>(root, "settings") ?? new ServerSettings();
            state.Branding = Read<Branding>(root, "branding") ?? new Branding();
            state.Dealers.AddRange(Read<List<Dealer>>(root, "dealers") ?? new List<Dealer>());
            state.Announcements.AddRange(Read<List<Announcement>>(root, "announcements") ?? new List<Announcement>());
            state.Notifications.AddRange(Read<List<Notification>>(root, "notifications") ?? new List<Notification>());
            state.Transactions.AddRange(Read<List<Transaction>>(root, "transactions") ?? new List<Transaction>());
            state.Rates.AddRange(Read<List<DealerRate>>(root, "rates") ?? new List<DealerRate>());
            foreach (BillPayment bill in Read<List<BillPayment>>(root, "billPayments") ?? new List<BillPayment>())
            {
                state.AddBillPayment(bill);
            }
            state.BillAccounts.AddRange(Read<List<BillAccount>>(root, "billAccounts") ?? new List<BillAccount>());
            state.States.AddRange(Read<List<StateInfo>>(root, "states") ?? new List<StateInfo>());
            state.Dealers.AddRange(Read<List<Dealer>>(root, "walletDealers") ?? new List<Dealer>());
            state.Transactions.AddRange(Read<List<Transaction>>(root, "walletSales") ?? new List<Transaction>());
            state.BankIns.AddRange(Read<List<BankIn>>(root, "bankIns") ?? new List<BankIn>());
            state.GatewayFees.AddRange(Read<List<GatewayFee>>(root, "gatewayFees") ?? new List<GatewayFee>());
            state.Operators = Array(root, "operators");
            state.BillPayees = Array(root, "billPayees");
            state.Banks = Array(root, "banks");
            state.BankAccountName = root["bankAccountName"]?.GetValue<string>() ?? "";
            state.Shopping = Array(root, "shopping");
            state.Pages = Read<Dictionary<string, string>>(root, "pages") ?? new Dictionary<string, string>();
            state.Pages = new Dictionary<string, string>(state.Pages, StringComparer.OrdinalIgnoreCase);
            state.SeedReload(root);
            state.Customers.AddRange(Read<List<MLCustomer>>(root, "customers") ?? new List<MLCustomer>());
            state.Visits.AddRange(Read<List<MLVisit>>(root, "visits") ?? new List<MLVisit>());
            state.Insurance = Read<InsuranceData>(root, "insurance") ?? new InsuranceData();

            foreach (Dealer dealer in state.Dealers)
            {
                if (dealer.DealerID.Length == 0)
                {
                    dealer.DealerID = Guid.NewGuid().ToString().ToUpperInvariant();
                }
                if (dealer.TwoFactor == TwoFactorState.Enabled && dealer.TwoFactorSecret.Length == 0)
                {
                    throw new InvalidDataException("Dealer " + dealer.UserID + " has two-factor enabled but no secret.");
                }
            }
            return state;
        }

        private static T? Read<T>(JsonNode root, string name)
        {
            JsonNode? node = root[name];
            return node == null ? default : node.Deserialize<T>(Options);
        }

        private static JsonArray Array(JsonNode root, string name)
        {
            JsonNode? node = root[name];
            return node == null ? new JsonArray() : (JsonArray)node.DeepClone();
        }

        private static string ReadEmbedded()
        {
            using (Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("seed.json"))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("The embedded seed.json is missing.");
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
