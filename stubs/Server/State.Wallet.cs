// Part of the backend server stand-in: the dealer wallet's state (bank-ins, transfers between
// dealers, payment-gateway fees) and the balance movements built from it and from the sales in
// Transactions. The payment gateway is billing: a gateway bank-in stays unpaid ("N") until a
// test's own call (PayGatewayBankIn, or GET /_stub/pay-gateway?user=ID) marks it paid.
namespace Stubs.Server
{
    /// <summary>
    /// A bank-in the dealer reported (manual, status "PA" until approved) or paid through the
    /// payment gateway (status "N" until paid, then "A").
    /// </summary>
    public sealed class BankIn
    {
        public string ID { get; set; } = "";
        public string UserID { get; set; } = "";
        public DateTime Time { get; set; }
        /// <summary>Bank name, or the gateway ("IPAY", "EGHL") for a gateway bank-in.</summary>
        public string Bank { get; set; } = "";
        public string Method { get; set; } = "";
        public decimal Amount { get; set; }
        public decimal ProcessingFee { get; set; }
        /// <summary>The dealer's bank reference, or the one the server gives a gateway bank-in.</summary>
        public string Reference { get; set; } = "";
        public string Remark { get; set; } = "";
        public string Email { get; set; } = "";
        /// <summary>SSStatusMapping letters: PA pending approval, N new (unpaid), A approved, R rejected.</summary>
        public string Status { get; set; } = "PA";
        public string Reason { get; set; } = "";
        public string PaymentReference { get; set; } = "";
        /// <summary>When the amount was credited to the balance (status A).</summary>
        public DateTime? Credit { get; set; }
        public bool IsGateway { get; set; }
    }

    /// <summary>Credit moved from a dealer to one of its downlines.</summary>
    public sealed class CreditTransfer
    {
        public string ID { get; set; } = "";
        public string FromUserID { get; set; } = "";
        public string ToUserID { get; set; } = "";
        public DateTime Time { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>A payment-gateway charge; Rate is a percentage of the amount.</summary>
    public sealed class GatewayFee
    {
        public string Name { get; set; } = "";
        public decimal Rate { get; set; }
    }

    /// <summary>One movement of a dealer's balance, as the transaction list shows it.</summary>
    public sealed class BalanceMovement
    {
        public DateTime Time { get; set; }
        /// <summary>Position in the dealer's movements, oldest first; the list pages by it.</summary>
        public int Offset { get; set; }
        public string Description { get; set; } = "";
        /// <summary>The amount of the sale, bank-in or transfer.</summary>
        public decimal Amount { get; set; }
        /// <summary>What it added to (+) or took from (-) the balance.</summary>
        public decimal Value { get; set; }
    }

    public sealed partial class ServerState
    {
        public List<BankIn> BankIns { get; } = new List<BankIn>();
        public List<CreditTransfer> Transfers { get; } = new List<CreditTransfer>();
        public List<GatewayFee> GatewayFees { get; } = new List<GatewayFee>();

        /// <summary>
        /// The dealer's balance movements, oldest first: each sale not failed or rejected (its
        /// amount less the commission), each approved bank-in, each transfer out or in.
        /// </summary>
        public List<BalanceMovement> Movements(string userId)
        {
            List<BalanceMovement> list = new List<BalanceMovement>();
            foreach (Transaction sale in Transactions.Where(t => SameUser(t.UserID, userId) && t.Status != "F" && t.Status != "R"))
            {
                list.Add(new BalanceMovement { Time = sale.Time, Description = sale.Type + " " + sale.ProductName + " " + sale.ID, Amount = sale.Amount, Value = -(sale.Amount - sale.Profit) });
            }
            foreach (BankIn bankIn in BankIns.Where(b => SameUser(b.UserID, userId) && b.Status == "A"))
            {
                list.Add(new BalanceMovement { Time = bankIn.Credit ?? bankIn.Time, Description = "Bank-In " + bankIn.Bank + " " + bankIn.Reference, Amount = bankIn.Amount, Value = bankIn.Amount });
            }
            foreach (CreditTransfer transfer in Transfers)
            {
                if (SameUser(transfer.FromUserID, userId))
                {
                    list.Add(new BalanceMovement { Time = transfer.Time, Description = "Transfer to " + DealerName(transfer.ToUserID), Amount = transfer.Amount, Value = -transfer.Amount });
                }
                if (SameUser(transfer.ToUserID, userId))
                {
                    list.Add(new BalanceMovement { Time = transfer.Time, Description = "Transfer from " + DealerName(transfer.FromUserID), Amount = transfer.Amount, Value = transfer.Amount });
                }
            }
            list = list.OrderBy(m => m.Time).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Offset = i;
            }
            return list;
        }

        private string DealerName(string userId)
        {
            Dealer? dealer = FindDealer(userId);
            return dealer == null ? userId : dealer.Name + " (" + dealer.UserID + ")";
        }

        private static bool SameUser(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The payment gateway's answer for the dealer's latest unpaid gateway bank-in: marks it
        /// paid and credits the amount. Returns its ID, or null when there is none.
        /// </summary>
        public string? PayGatewayBankIn(string userId)
        {
            lock (Sync)
            {
                BankIn? bankIn = BankIns.LastOrDefault(b => b.IsGateway && b.Status == "N" && SameUser(b.UserID, userId));
                Dealer? dealer = FindDealer(userId);
                if (bankIn == null || dealer == null)
                {
                    return null;
                }
                bankIn.Status = "A";
                bankIn.Credit = Now;
                bankIn.PaymentReference = "PG" + Now.ToString("yyyyMMddHHmmss") + bankIn.ID.Substring(bankIn.ID.Length - 4);
                dealer.Balance += bankIn.Amount;
                return bankIn.ID;
            }
        }
    }
}
