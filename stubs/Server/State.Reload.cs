// Part of the backend server stand-in: the reload (flexi / IDD top-up) and softpin state. The
// products are the ones of /text/operator_list.txt (State.Operators); a dealer pays the product's
// price less its rate (reloadRates). A top-up stays "P" (in progress) for Reload.ProcessingSeconds,
// then the operator's answer is settled: a number of 10-11 digits (8-15 for IDD) succeeds, any
// other fails and its cost goes back to the balance. Each sale is also a Transaction (the sales
// report and the balance movements read those). Seeded from the "reload", "reloadRates",
// "reloadOperators", "topups" and "softpins" keys of data/seed.json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public sealed class ReloadSettings
    {
        /// <summary>How long a new top-up stays in progress before the operator answers.</summary>
        public int ProcessingSeconds { get; set; } = 5;
        /// <summary>Records per page of the "EndLess" histories.</summary>
        public int PageSize { get; set; } = 10;
        public int SoftpinValidDays { get; set; } = 180;
        /// <summary>Operator code to the address its PINs are (digital vouchers are redeemed online).</summary>
        public Dictionary<string, string> PinUrls { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>The dealer's discount on an operator's products, in percent; UserID empty means every dealer.</summary>
    public sealed class ReloadRate
    {
        public string UserID { get; set; } = "";
        public string Product { get; set; } = "";
        public decimal Rate { get; set; }
    }

    /// <summary>One denomination of the operator list, with the operator it belongs to.</summary>
    public sealed class ReloadProduct
    {
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        public string OperatorCode { get; set; } = "";
        public string OperatorName { get; set; } = "";
        public string Image { get; set; } = "";
        public decimal Price { get; set; }
        public bool IsOtherAmount { get; set; }
        public bool IsPayment { get; set; }
        public bool IsSoftpin { get; set; }
        public bool IsInternational { get; set; }
    }

    public sealed class Topup
    {
        public string ID { get; set; } = "";
        public string UserID { get; set; } = "";
        public string DealerNumber { get; set; } = "";
        public DateTime Time { get; set; }
        /// <summary>Denomination code (the operator's code for an other-amount top-up).</summary>
        public string Code { get; set; } = "";
        public string Number { get; set; } = "";
        public string ExtraReference { get; set; } = "";
        public decimal Amount { get; set; }
        public decimal Cost { get; set; }
        public string Status { get; set; } = "P";
        public string TopupInfo { get; set; } = "";
        public string ErrorMessage { get; set; } = "";
        public DateTime Processed { get; set; }
        public ReloadProduct Product { get; set; } = new ReloadProduct();
    }

    public sealed class SoftpinOrder
    {
        public string UserID { get; set; } = "";
        public string DealerNumber { get; set; } = "";
        public DateTime TimeOrder { get; set; }
        public DateTime TimeExpiry { get; set; }
        public string Code { get; set; } = "";
        public string PIN { get; set; } = "";
        public string Serial { get; set; } = "";
        public decimal Amount { get; set; }
        public ReloadProduct Product { get; set; } = new ReloadProduct();
    }

    public sealed partial class ServerState
    {
        public ReloadSettings Reload { get; set; } = new ReloadSettings();
        public List<ReloadRate> ReloadRates { get; } = new List<ReloadRate>();
        public List<Topup> Topups { get; } = new List<Topup>();
        public List<SoftpinOrder> Softpins { get; } = new List<SoftpinOrder>();
        private int m_SerialCounter = 100000;

        /// <summary>Fills the reload state from the seed's reload keys (called by Seed.Load).</summary>
        public void SeedReload(JsonNode root)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            Reload = root["reload"]?.Deserialize<ReloadSettings>(options) ?? new ReloadSettings();
            Reload.PinUrls = new Dictionary<string, string>(Reload.PinUrls, StringComparer.OrdinalIgnoreCase);
            ReloadRates.AddRange(root["reloadRates"]?.Deserialize<List<ReloadRate>>(options) ?? new List<ReloadRate>());
            foreach (JsonNode? op in root["reloadOperators"]?.AsArray() ?? new JsonArray())
            {
                Operators.Add(op?.DeepClone());
            }
            foreach (Topup topup in root["topups"]?.Deserialize<List<Topup>>(options) ?? new List<Topup>())
            {
                topup.Product = FindProduct(topup.Code) ?? throw new InvalidDataException("Seeded top-up of unknown product " + topup.Code);
                Dealer dealer = FindDealer(topup.UserID) ?? throw new InvalidDataException("Seeded top-up of unknown dealer " + topup.UserID);
                topup.DealerNumber = dealer.FirstNumber;
                topup.Amount = topup.Amount == 0 ? topup.Product.Price : topup.Amount;
                topup.Cost = CostFor(dealer, topup.Product.OperatorCode, topup.Amount);
                topup.Processed = topup.Time;
                AddTopup(topup);
            }
            foreach (SoftpinOrder order in root["softpins"]?.Deserialize<List<SoftpinOrder>>(options) ?? new List<SoftpinOrder>())
            {
                order.Product = FindProduct(order.Code) ?? throw new InvalidDataException("Seeded softpin of unknown product " + order.Code);
                order.DealerNumber = FindDealer(order.UserID)?.FirstNumber ?? "";
                order.Amount = order.Product.Price;
                order.PIN = order.PIN.Length == 0 ? NewSoftpinCode(order.Product.OperatorCode) : order.PIN;
                order.TimeExpiry = order.TimeOrder.AddDays(Reload.SoftpinValidDays);
                AddSoftpin(order);
            }
        }

        /// <summary>The denomination with this code, or the operator with it when it takes any amount.</summary>
        public ReloadProduct? FindProduct(string code)
        {
            foreach (JsonNode? node in Operators)
            {
                if (node is not JsonObject op)
                {
                    continue;
                }
                ReloadProduct owner = new ReloadProduct
                {
                    OperatorCode = Text(op, "code"),
                    OperatorName = Text(op, "name"),
                    Image = Text(op, "image"),
                    IsInternational = Text(op, "idd") == "1",
                };
                if (Text(op, "otheramount") == "1" && string.Equals(owner.OperatorCode, code, StringComparison.OrdinalIgnoreCase))
                {
                    owner.Code = owner.OperatorCode;
                    owner.Name = "Other Amount";
                    owner.IsOtherAmount = true;
                    return owner;
                }
                List<JsonObject> holders = new List<JsonObject> { op };
                holders.AddRange((op["products"] as JsonArray ?? new JsonArray()).OfType<JsonObject>());
                foreach (JsonObject holder in holders)
                {
                    JsonNode? denoms = holder["denoms"];
                    JsonArray list = (denoms as JsonObject)?["denom"] as JsonArray ?? denoms as JsonArray ?? new JsonArray();
                    JsonObject? denom = list.OfType<JsonObject>().FirstOrDefault(d => string.Equals(Text(d, "code"), code, StringComparison.OrdinalIgnoreCase));
                    if (denom != null)
                    {
                        decimal.TryParse(Text(denom, "pricing"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal price);
                        owner.Code = Text(denom, "code");
                        owner.Name = Text(denom, "name");
                        owner.Price = price;
                        owner.IsPayment = string.Equals(Text(denom, "type"), "PAYMENT", StringComparison.OrdinalIgnoreCase);
                        owner.IsSoftpin = Text(denom, "softpin") == "1";
                        return owner;
                    }
                }
            }
            return null;
        }

        private static string Text(JsonObject json, string key)
        {
            JsonNode? node = json[key];
            return node == null ? "" : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        /// <summary>What the dealer pays for a sale of this amount of the operator's products.</summary>
        public decimal CostFor(Dealer dealer, string operatorCode, decimal amount)
        {
            ReloadRate? rate = ReloadRates.FirstOrDefault(r => string.Equals(r.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase) && string.Equals(r.Product, operatorCode, StringComparison.OrdinalIgnoreCase))
                ?? ReloadRates.FirstOrDefault(r => r.UserID.Length == 0 && string.Equals(r.Product, operatorCode, StringComparison.OrdinalIgnoreCase));
            return Math.Round(amount * (100 - (rate?.Rate ?? 0)) / 100, 2);
        }

        /// <summary>Keeps a top-up and records it as a sale.</summary>
        public void AddTopup(Topup topup)
        {
            if (topup.ID.Length == 0)
            {
                topup.ID = Guid.NewGuid().ToString().ToUpperInvariant();
            }
            Topups.Add(topup);
            Transactions.Add(new Transaction
            {
                ID = topup.ID,
                UserID = topup.UserID,
                Time = topup.Time,
                Type = "Flexi",
                Product = topup.Product.OperatorCode,
                ProductName = topup.Product.OperatorName,
                Image = topup.Product.Image,
                Amount = topup.Amount,
                Profit = topup.Amount - topup.Cost,
                Status = topup.Status,
            });
        }

        public void AddSoftpin(SoftpinOrder order)
        {
            if (order.Serial.Length == 0)
            {
                order.Serial = order.Product.OperatorCode + (++m_SerialCounter).ToString(CultureInfo.InvariantCulture);
            }
            Softpins.Add(order);
            Transactions.Add(new Transaction
            {
                ID = order.Serial,
                UserID = order.UserID,
                Time = order.TimeOrder,
                Type = "Softpin",
                Product = order.Product.OperatorCode,
                ProductName = order.Product.OperatorName,
                Image = order.Product.Image,
                Amount = order.Amount,
                Profit = order.Amount - CostFor(FindDealer(order.UserID) ?? new Dealer(), order.Product.OperatorCode, order.Amount),
                Status = "S",
            });
        }

        /// <summary>
        /// The operator answers the top-ups whose processing time is over: a valid number succeeds,
        /// any other fails and the dealer gets the cost back.
        /// </summary>
        public void SettleTopups()
        {
            foreach (Topup topup in Topups.Where(t => t.Status == "P" && Now >= t.Time.AddSeconds(Reload.ProcessingSeconds)))
            {
                string digits = topup.Number.Trim();
                bool valid = digits.Length > 0 && digits.All(char.IsDigit)
                    && (topup.Product.IsInternational ? digits.Length >= 8 && digits.Length <= 15 : digits.Length >= 10 && digits.Length <= 11);
                topup.Status = valid ? "S" : "F";
                topup.ErrorMessage = valid ? "" : "Invalid number " + topup.Number;
                topup.Processed = Now;
                if (!valid)
                {
                    Dealer? dealer = FindDealer(topup.UserID);
                    if (dealer != null)
                    {
                        dealer.Balance += topup.Cost;
                    }
                }
                Transaction? sale = Transactions.FirstOrDefault(t => t.ID == topup.ID);
                if (sale != null)
                {
                    sale.Status = topup.Status;
                }
            }
        }

        /// <summary>A new softpin: 16 digits, or the operator's redeem address followed by them.</summary>
        public string NewSoftpinCode(string operatorCode)
        {
            string digits = Crypto.RandomDigits(16);
            return Reload.PinUrls.TryGetValue(operatorCode, out string? url) ? url + digits : digits;
        }
    }
}
