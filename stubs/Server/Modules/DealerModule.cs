// Part of the backend server stand-in: /function/vms/dealer.asmx, the dealer module. Every function
// is a logged call (Token, Reference, Hash appended by SSWebServiceModuleLogged) and needs a session
// that has passed two-factor validation when the dealer has it enabled. Later issues add the other
// dealer functions in their own files of this partial class, through the Register methods.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule : ServiceModule
    {
        private static readonly string[] ReportTypes = { "All", "Flexi", "Softpin", "Bill" };

        public DealerModule(ServerState state) : base(state)
        {
            Functions["GetDealerSummary"] = Logged(GetDealerSummary);
            Functions["GetSalesReport"] = Logged(GetSalesReport);
            Functions["SubmitPushToken"] = Logged(SubmitPushToken);
            Functions["SetStateDistrict"] = Logged(SetStateDistrict);
            RegisterAccount();
            RegisterReload();
            RegisterBill();
            RegisterWallet();
            RegisterLoan();
        }

        // Each is written in the DealerModule file of its area (account, reload, bill, wallet).
        partial void RegisterAccount();
        partial void RegisterReload();
        partial void RegisterBill();
        partial void RegisterWallet();
        partial void RegisterLoan();

        public override string Path
        {
            get { return "/function/vms/dealer.asmx"; }
        }

        /// <summary>
        /// Wraps a handler with the logged-call checks, so it runs only for a valid session.
        /// </summary>
        private Func<FormData, Reply> Logged(Func<FormData, Dealer, Reply> handler)
        {
            return form =>
            {
                Reply? failure = Auth.CheckLogged(State, form, true, out Session _, out Dealer dealer);
                if (failure != null)
                {
                    return failure;
                }
                return handler(form, dealer);
            };
        }

        /// <summary>
        /// No fields. Data.Summary: Name s, Balance d, HasPIN b, Numbers [s], Announcements
        /// [{ID, Image, Message, URL} s] (the published announcements, newest first, Image and URL
        /// addresses on this server or empty; the menu pops up the first one until the dealer
        /// ticks "Don't show again" for its ID), and NotificationCount i (not read by the app).
        /// </summary>
        private Reply GetDealerSummary(FormData form, Dealer dealer)
        {
            JsonArray numbers = new JsonArray();
            foreach (string number in dealer.Numbers)
            {
                numbers.Add(number);
            }

            JsonArray announcements = new JsonArray();
            foreach (Announcement announcement in State.Announcements.Where(a => a.Time <= State.Now).OrderByDescending(a => a.Time))
            {
                announcements.Add(new JsonObject
                {
                    ["ID"] = announcement.Time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                    ["Image"] = announcement.Image.Length == 0 ? "" : State.Origin + announcement.Image,
                    ["Message"] = announcement.Message,
                    ["URL"] = announcement.URL.Length == 0 ? "" : State.Origin + announcement.URL,
                });
            }

            int notifications = State.Notifications.Count(n => n.Time <= State.Now
                && (n.UserID.Length == 0 || string.Equals(n.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase)));

            JsonObject summary = new JsonObject
            {
                ["Name"] = dealer.Name,
                ["Balance"] = dealer.Balance,
                ["HasPIN"] = dealer.HasPIN,
                ["Numbers"] = numbers,
                ["Announcements"] = announcements,
                ["NotificationCount"] = notifications,
            };
            return Reply.Ok(new JsonObject { ["Summary"] = summary });
        }

        /// <summary>
        /// Fields: Start, End ("yyyy-MM-dd"; End is exclusive, the app sends the last day + 1) and
        /// Type (All, Flexi, Softpin or Bill). Data.Dealer: one entry for the dealer and one for
        /// each active downline, each {Name s, TotalItem i, TotalSales d, TotalProfit d, Products
        /// [{Name s, Image s, TotalItem i, TotalSales d, TotalProfit d}]}, from the completed
        /// transactions in the range. A dealer without sales has zero totals and no products.
        /// </summary>
        private Reply GetSalesReport(FormData form, Dealer dealer)
        {
            if (!TryParseDate(form.Get("Start"), out DateTime start) || !TryParseDate(form.Get("End"), out DateTime end))
            {
                return Reply.Fail("Invalid date");
            }
            if (end <= start)
            {
                return Reply.Fail("The end date must be after the start date");
            }
            string type = ReportTypes.FirstOrDefault(t => string.Equals(t, form.Get("Type").Trim(), StringComparison.OrdinalIgnoreCase)) ?? "";
            if (type.Length == 0)
            {
                return Reply.Fail("Invalid report type");
            }

            List<Dealer> dealers = new List<Dealer> { dealer };
            dealers.AddRange(State.Dealers.Where(d => d.IsActive && string.Equals(d.Upline, dealer.UserID, StringComparison.OrdinalIgnoreCase)).OrderBy(d => d.Name));

            JsonArray list = new JsonArray();
            foreach (Dealer seller in dealers)
            {
                List<Transaction> sales = State.Transactions.Where(t => t.IsCompleted
                    && string.Equals(t.UserID, seller.UserID, StringComparison.OrdinalIgnoreCase)
                    && t.Time >= start && t.Time < end
                    && (type == "All" || string.Equals(t.Type, type, StringComparison.OrdinalIgnoreCase))).ToList();

                JsonArray products = new JsonArray();
                foreach (IGrouping<string, Transaction> product in sales.GroupBy(t => t.Product, StringComparer.OrdinalIgnoreCase).OrderBy(g => g.First().ProductName))
                {
                    products.Add(new JsonObject
                    {
                        ["Name"] = product.First().ProductName,
                        ["Image"] = product.First().Image,
                        ["TotalItem"] = product.Count(),
                        ["TotalSales"] = product.Sum(t => t.Amount),
                        ["TotalProfit"] = product.Sum(t => t.Profit),
                    });
                }
                list.Add(new JsonObject
                {
                    ["Name"] = seller.Name,
                    ["TotalItem"] = sales.Count,
                    ["TotalSales"] = sales.Sum(t => t.Amount),
                    ["TotalProfit"] = sales.Sum(t => t.Profit),
                    ["Products"] = products,
                });
            }
            return Reply.Ok(new JsonObject { ["Dealer"] = list });
        }

        /// <summary>A positive amount, kept with two decimals as money is: 120 becomes 120.00.</summary>
        private static bool TryParseAmount(string text, out decimal amount)
        {
            bool valid = decimal.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) && amount > 0;
            amount += 0.00m;
            return valid;
        }

        private static bool TryParseDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text.Trim(), new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        /// <summary>
        /// Field: PushToken. Kept on the dealer; the app reads nothing from the reply.
        /// </summary>
        private Reply SubmitPushToken(FormData form, Dealer dealer)
        {
            string token = form.Get("PushToken").Trim();
            if (token.Length == 0)
            {
                return Reply.Fail("Invalid push token");
            }
            dealer.PushToken = token;
            return Reply.Ok(Message("Push token updated"));
        }

        /// <summary>
        /// Fields: StateID, DistrictID, the IDs GetStateDistrict (master.asmx) lists; the district
        /// must belong to the state. Afterwards Verify answers StateDistrictRequired false.
        /// Data.Message s.
        /// </summary>
        private Reply SetStateDistrict(FormData form, Dealer dealer)
        {
            StateInfo? state = State.States.FirstOrDefault(s => string.Equals(s.ID, form.Get("StateID").Trim(), StringComparison.OrdinalIgnoreCase));
            if (state == null)
            {
                return Reply.Fail("Invalid state");
            }
            District? district = state.Districts.FirstOrDefault(d => string.Equals(d.ID, form.Get("DistrictID").Trim(), StringComparison.OrdinalIgnoreCase));
            if (district == null)
            {
                return Reply.Fail("Invalid district for " + state.Name);
            }
            dealer.StateID = state.ID;
            dealer.DistrictID = district.ID;
            return Reply.Ok(Message("Your location is set to " + district.Name + ", " + state.Name));
        }
    }
}
