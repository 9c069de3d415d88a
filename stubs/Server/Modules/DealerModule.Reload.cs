// Part of the backend server stand-in: the reload functions of dealer.asmx (flexi and IDD top-up,
// softpin / game PIN / voucher purchase, their histories and the top-up status). The state they
// work on is in State.Reload.cs.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule
    {
        partial void RegisterReload()
        {
            Functions["SubmitTopupWithPIN"] = Logged(SubmitTopupWithPIN);
            Functions["GetTopupHistoryByCountryTypeEndLess"] = Logged(GetTopupHistory);
            Functions["GetTopupStatus"] = Logged(GetTopupStatus);
            Functions["PurchaseSoftpinWithPIN"] = Logged(PurchaseSoftpinWithPIN);
            Functions["GetSoftpinHistoryEndLess"] = Logged(GetSoftpinHistory);
        }

        /// <summary>
        /// The PIN field: "" from a dealer without a transaction PIN, else the PIN encrypted with
        /// the app's key and the postfix Password + Token. Null when it passes, else the refusal.
        /// </summary>
        private Reply? CheckPIN(FormData form, Dealer dealer)
        {
            if (!dealer.HasPIN)
            {
                return null;
            }
            string? pin = Crypto.Decrypt(form.Get("PIN"), State.Settings.EncryptionKey, dealer.Password + form.Get("Token"));
            return pin == dealer.PIN ? null : Reply.Fail("Invalid PIN");
        }

        /// <summary>
        /// Fields: Number, Code (denomination, or the operator's code for another amount), Amount
        /// (used only for another amount or a payment product), ExtraReference, PIN. The dealer pays
        /// the price less its rate; the top-up is in progress until the operator answers.
        /// Data.TopupID s.
        /// </summary>
        private Reply SubmitTopupWithPIN(FormData form, Dealer dealer)
        {
            Reply? refused = CheckPIN(form, dealer);
            if (refused != null)
            {
                return refused;
            }
            ReloadProduct? product = State.FindProduct(form.Get("Code").Trim());
            if (product == null || product.IsSoftpin)
            {
                return Reply.Fail("Invalid product");
            }
            decimal amount = product.Price;
            if (product.IsOtherAmount || product.IsPayment)
            {
                if (!TryParseAmount(form.Get("Amount"), out amount))
                {
                    return Reply.Fail("Invalid amount");
                }
            }
            string number = form.Get("Number").Trim();
            if (number.Length == 0)
            {
                return Reply.Fail("Please enter topup number");
            }
            decimal cost = State.CostFor(dealer, product.OperatorCode, amount);
            if (dealer.Balance < cost)
            {
                return Reply.Fail("Insufficient balance");
            }

            dealer.Balance -= cost;
            Topup topup = new Topup
            {
                UserID = dealer.UserID,
                DealerNumber = dealer.FirstNumber,
                Time = TruncateToSecond(State.Now),
                Code = product.Code,
                Number = number,
                ExtraReference = form.Get("ExtraReference").Trim(),
                Amount = amount,
                Cost = cost,
                Product = product,
            };
            State.AddTopup(topup);
            return Reply.Ok(new JsonObject { ["TopupID"] = topup.ID });
        }

        private static JsonObject TopupJson(Topup topup)
        {
            return new JsonObject
            {
                ["ID"] = topup.ID,
                ["DealerNumber"] = topup.DealerNumber,
                ["Number"] = topup.Number,
                ["Time"] = Time(topup.Time),
                ["OperatorCode"] = topup.Product.OperatorCode,
                ["Operator"] = topup.Product.OperatorName,
                ["DenomName"] = topup.Product.IsOtherAmount ? "RM" + topup.Amount.ToString("0.##", CultureInfo.InvariantCulture) : topup.Product.Name,
                ["DenomType"] = topup.Product.IsPayment ? "PAYMENT" : "FLEXI",
                ["Status"] = topup.Status,
                ["TopupInfo"] = topup.TopupInfo,
                ["Processed"] = topup.Status == "P" ? "" : Time(topup.Processed),
                ["Reference"] = topup.ExtraReference,
                ["ErrorMessage"] = topup.ErrorMessage,
                ["Amount"] = topup.Amount,
                ["IsInternational"] = topup.Product.IsInternational,
            };
        }

        /// <summary>
        /// Takes the records older than the cursor, newest first, a page at a time; a page does not
        /// end inside a group of records of the same second, which the next cursor would skip.
        /// </summary>
        private List<T> Page<T>(IEnumerable<T> records, Func<T, DateTime> time, string lastReceived)
        {
            if (!TryParseDate(lastReceived, out DateTime last))
            {
                last = DateTime.MaxValue;
            }
            List<T> older = records.Where(r => time(r) < last).OrderByDescending(time).ToList();
            List<T> page = older.Take(State.Reload.PageSize).ToList();
            if (page.Count > 0)
            {
                DateTime end = time(page[page.Count - 1]);
                page.AddRange(older.Skip(page.Count).TakeWhile(r => time(r) == end));
            }
            return page;
        }

        /// <summary>
        /// Fields: LastReceived ("yyyy-MM-dd HH:mm:ss"), CountryType (1 international, 0 domestic,
        /// -1 both). Data.Topups [{ID, DealerNumber, Number, Time, OperatorCode, Operator,
        /// DenomName, DenomType, Status, TopupInfo, Processed, Reference, ErrorMessage s, Amount d,
        /// IsInternational b}], the dealer's top-ups older than LastReceived, newest first.
        /// </summary>
        private Reply GetTopupHistory(FormData form, Dealer dealer)
        {
            string country = form.Get("CountryType").Trim();
            IEnumerable<Topup> mine = State.Topups.Where(t => string.Equals(t.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase)
                && (country == "1" ? t.Product.IsInternational : country == "0" ? !t.Product.IsInternational : true));
            JsonArray list = new JsonArray();
            foreach (Topup topup in Page(mine, t => t.Time, form.Get("LastReceived")))
            {
                list.Add(TopupJson(topup));
            }
            return Reply.Ok(new JsonObject { ["Topups"] = list });
        }

        private static DateTime TruncateToSecond(DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, time.Kind);
        }

        /// <summary>Field: TopupID. Data.Topups: the one top-up, as the history lists it.</summary>
        private Reply GetTopupStatus(FormData form, Dealer dealer)
        {
            Topup? topup = State.Topups.FirstOrDefault(t => t.ID == form.Get("TopupID").Trim() && string.Equals(t.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase));
            if (topup == null)
            {
                return Reply.Fail("Topup not found");
            }
            return Reply.Ok(new JsonObject { ["Topups"] = new JsonArray { TopupJson(topup) } });
        }

        /// <summary>
        /// Fields: Code (a softpin, game PIN or voucher denomination), Count (1-10), PIN. The dealer
        /// pays Count times the price less its rate. Data.Softpins [{DealerNumber, TopupCode (the
        /// PIN), TopupSerial, OrderDate, TopupExpiry, DenomName2, TopupCode2, TopupSerial2 s}].
        /// </summary>
        private Reply PurchaseSoftpinWithPIN(FormData form, Dealer dealer)
        {
            Reply? refused = CheckPIN(form, dealer);
            if (refused != null)
            {
                return refused;
            }
            ReloadProduct? product = State.FindProduct(form.Get("Code").Trim());
            if (product == null || !product.IsSoftpin)
            {
                return Reply.Fail("Invalid product");
            }
            if (!int.TryParse(form.Get("Count").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int count) || count < 1 || count > 10)
            {
                return Reply.Fail("Invalid quantity");
            }
            decimal cost = State.CostFor(dealer, product.OperatorCode, product.Price) * count;
            if (dealer.Balance < cost)
            {
                return Reply.Fail("Insufficient balance");
            }

            dealer.Balance -= cost;
            DateTime now = TruncateToSecond(State.Now);
            JsonArray list = new JsonArray();
            for (int i = 0; i < count; i++)
            {
                SoftpinOrder order = new SoftpinOrder
                {
                    UserID = dealer.UserID,
                    DealerNumber = dealer.FirstNumber,
                    TimeOrder = now,
                    TimeExpiry = now.AddDays(State.Reload.SoftpinValidDays),
                    Code = product.Code,
                    PIN = State.NewSoftpinCode(product.OperatorCode),
                    Amount = product.Price,
                    Product = product,
                };
                State.AddSoftpin(order);
                list.Add(new JsonObject
                {
                    ["DealerNumber"] = order.DealerNumber,
                    ["TopupCode"] = order.PIN,
                    ["TopupSerial"] = order.Serial,
                    ["OrderDate"] = Time(order.TimeOrder),
                    ["TopupExpiry"] = Time(order.TimeExpiry),
                    ["DenomName2"] = "",
                    ["TopupCode2"] = "",
                    ["TopupSerial2"] = "",
                });
            }
            return Reply.Ok(new JsonObject { ["Softpins"] = list });
        }

        /// <summary>
        /// Field: LastReceived. Data.Softpins [{DealerNumber, OperatorCode, Operator, Denom, PIN,
        /// Serial, Denom2, PIN2, Serial2 s, Amount d, TimeExpiry, TimeOrder dt}], the dealer's PINs
        /// ordered before LastReceived, newest first.
        /// </summary>
        private Reply GetSoftpinHistory(FormData form, Dealer dealer)
        {
            IEnumerable<SoftpinOrder> mine = State.Softpins.Where(s => string.Equals(s.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase));
            JsonArray list = new JsonArray();
            foreach (SoftpinOrder order in Page(mine, s => s.TimeOrder, form.Get("LastReceived")))
            {
                list.Add(new JsonObject
                {
                    ["DealerNumber"] = order.DealerNumber,
                    ["OperatorCode"] = order.Product.OperatorCode,
                    ["Operator"] = order.Product.OperatorName,
                    ["Denom"] = order.Product.Name,
                    ["PIN"] = order.PIN,
                    ["Serial"] = order.Serial,
                    ["Denom2"] = "",
                    ["PIN2"] = "",
                    ["Serial2"] = "",
                    ["Amount"] = order.Amount,
                    ["TimeExpiry"] = Time(order.TimeExpiry),
                    ["TimeOrder"] = Time(order.TimeOrder),
                });
            }
            return Reply.Ok(new JsonObject { ["Softpins"] = list });
        }
    }
}
