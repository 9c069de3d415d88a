// Part of the backend server stand-in: /function/vms/dealer.asmx, the dealer's own account calls:
// GetNotification, GetDealerPercentage and SetDealerPIN (GetDealerSummary, SubmitPushToken and
// SetStateDistrict are in DealerModule.cs).
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule
    {
        private static readonly string[] PinTypes = { "Create", "Change", "Disable" };

        partial void RegisterAccount()
        {
            Functions["GetNotification"] = Logged(GetNotification);
            Functions["GetDealerPercentage"] = Logged(GetDealerPercentage);
            Functions["SetDealerPIN"] = LoggedWithSession(SetDealerPIN);
        }

        /// <summary>The logged-call checks of Logged, handing the handler the session too.</summary>
        private Func<FormData, Reply> LoggedWithSession(Func<FormData, Session, Dealer, Reply> handler)
        {
            return form =>
            {
                Reply? failure = Auth.CheckLogged(State, form, true, out Session session, out Dealer dealer);
                return failure ?? handler(form, session, dealer);
            };
        }

        /// <summary>
        /// No fields. Data.Notifications [{Time dt, Message s}]: the published ones for every dealer
        /// and for this dealer, newest first.
        /// </summary>
        private Reply GetNotification(FormData form, Dealer dealer)
        {
            JsonArray list = new JsonArray();
            foreach (Notification notification in State.Notifications.Where(n => n.Time <= State.Now
                && (n.UserID.Length == 0 || string.Equals(n.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase))).OrderByDescending(n => n.Time))
            {
                list.Add(new JsonObject
                {
                    ["Time"] = Time(notification.Time),
                    ["Message"] = notification.Message,
                });
            }
            return Reply.Ok(new JsonObject { ["Notifications"] = list });
        }

        /// <summary>
        /// No fields. Data.Percentages [{OperatorCode, OperatorName, Name, ProductType, RateType s,
        /// Rate d}]: the dealer's discount on each operator's products (reloadRates, the one a
        /// top-up is charged with; its own before every dealer's), in the app's rate table of the
        /// operator ("International", "Flexi Topup" or "Softpin"), then the other rates (rates:
        /// bill payees), each named after the operator or payee of its code.
        /// </summary>
        private Reply GetDealerPercentage(FormData form, Dealer dealer)
        {
            List<DealerRate> rates = new List<DealerRate>();
            foreach (JsonObject op in State.Operators.OfType<JsonObject>())
            {
                string code = op["code"]?.GetValue<string>() ?? "";
                ReloadRate? rate = State.ReloadRates.FirstOrDefault(r => string.Equals(r.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase) && string.Equals(r.Product, code, StringComparison.OrdinalIgnoreCase))
                    ?? State.ReloadRates.FirstOrDefault(r => r.UserID.Length == 0 && string.Equals(r.Product, code, StringComparison.OrdinalIgnoreCase));
                if (rate != null)
                {
                    string type = Flag(op, "idd") ? "International" : Flag(op, "flexi") ? "Flexi Topup" : "Softpin";
                    rates.Add(new DealerRate { ProductType = type, OperatorCode = code, RateType = "R", Rate = rate.Rate });
                }
            }
            rates.AddRange(State.RatesOf(dealer));

            JsonArray list = new JsonArray();
            foreach (DealerRate rate in rates.OrderBy(r => r.ProductType).ThenBy(r => r.OperatorCode))
            {
                JsonNode? product = State.Operators.Concat(State.BillPayees).FirstOrDefault(p =>
                    string.Equals(p?["code"]?.GetValue<string>(), rate.OperatorCode, StringComparison.OrdinalIgnoreCase));
                string name = product?["name"]?.GetValue<string>() ?? rate.OperatorCode;
                string subname = product?["subname"]?.GetValue<string>() ?? "";
                list.Add(new JsonObject
                {
                    ["OperatorCode"] = rate.OperatorCode,
                    ["OperatorName"] = name,
                    ["Name"] = subname.Length > 0 ? name + " " + subname : name,
                    ["ProductType"] = rate.ProductType,
                    ["RateType"] = rate.RateType,
                    ["Rate"] = rate.Rate,
                });
            }
            return Reply.Ok(new JsonObject { ["Percentages"] = list });
        }

        private static bool Flag(JsonObject entry, string key)
        {
            JsonNode? node = entry[key];
            return node != null && node.GetValueKind() == System.Text.Json.JsonValueKind.Number && node.GetValue<int>() == 1;
        }

        /// <summary>
        /// Fields: PINType (Create, Change or Disable), PIN (the current PIN; for Create the new
        /// one) and NewPIN, both AES with the postfix Password + Token. Create needs a dealer
        /// without a PIN; Change and Disable need the current PIN. The PIN is 6 digits.
        /// Data.Message s.
        /// </summary>
        private Reply SetDealerPIN(FormData form, Session session, Dealer dealer)
        {
            string type = PinTypes.FirstOrDefault(t => string.Equals(t, form.Get("PINType").Trim(), StringComparison.OrdinalIgnoreCase)) ?? "";
            if (type.Length == 0)
            {
                return Reply.Fail("Invalid request");
            }
            string postfix = dealer.Password + session.Token;
            string pin = Crypto.Decrypt(form.Get("PIN"), State.Settings.EncryptionKey, postfix) ?? "";
            string newPin = Crypto.Decrypt(form.Get("NewPIN"), State.Settings.EncryptionKey, postfix) ?? "";

            if (type == "Create")
            {
                if (dealer.HasPIN)
                {
                    return Reply.Fail("A PIN is already set");
                }
            }
            else
            {
                if (!dealer.HasPIN)
                {
                    return Reply.Fail("No PIN is set");
                }
                if (pin != dealer.PIN)
                {
                    return Reply.Fail("Incorrect PIN");
                }
            }
            if (type != "Disable" && (newPin.Length != 6 || !newPin.All(char.IsAsciiDigit)))
            {
                return Reply.Fail("PIN must be 6 digits");
            }

            dealer.PIN = type == "Disable" ? "" : newPin;
            return Reply.Ok(Message(type == "Create" ? "PIN created" : type == "Change" ? "PIN changed" : "PIN disabled"));
        }
    }
}
