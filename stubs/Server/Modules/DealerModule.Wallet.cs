// Part of the backend server stand-in: the dealer module's wallet functions (bank-in, payment
// gateway bank-in, downline dealers and transfers, the balance movements). A gateway bank-in is
// billing: it stays unpaid until ServerState.PayGatewayBankIn (a test's own call) marks it paid.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule
    {
        private const int TransactionPageSize = 20;

        partial void RegisterWallet()
        {
            Functions["GetBankInHistory"] = Logged(GetBankInHistory);
            Functions["GetBankInHistoryByID"] = Logged(GetBankInHistoryByID);
            Functions["SubmitBankInInfo"] = Logged(SubmitBankInInfo);
            Functions["GetDealerGatewayProcessingFee"] = Logged(GetDealerGatewayProcessingFee);
            Functions["SubmitBankInInfoGateway"] = Logged(SubmitBankInInfoGateway);
            Functions["GetDownlineDealer"] = Logged(GetDownlineDealer);
            Functions["SubmitTransfer"] = Logged(SubmitTransfer);
            Functions["GetTransactionListEndLess"] = Logged(GetTransactionListEndLess);
        }

        /// <summary>No fields. Data.BankIns: the dealer's bank-ins, newest first (BankInJson).</summary>
        private Reply GetBankInHistory(FormData form, Dealer dealer)
        {
            JsonArray list = new JsonArray();
            foreach (BankIn bankIn in State.BankIns.Where(b => string.Equals(b.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase)).OrderByDescending(b => b.Time))
            {
                list.Add(BankInJson(bankIn, dealer));
            }
            return Reply.Ok(new JsonObject { ["BankIns"] = list });
        }

        /// <summary>Field: BankInID. Data.BankIns: that one bank-in of the dealer.</summary>
        private Reply GetBankInHistoryByID(FormData form, Dealer dealer)
        {
            BankIn? bankIn = State.BankIns.FirstOrDefault(b => b.ID == form.Get("BankInID").Trim()
                && string.Equals(b.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase));
            if (bankIn == null)
            {
                return Reply.Fail("Bank-in not found");
            }
            return Reply.Ok(new JsonObject { ["BankIns"] = new JsonArray { BankInJson(bankIn, dealer) } });
        }

        /// <summary>
        /// Fields: Bank (a bank name of the bank list), Amount, BankReference, Remark. Records a
        /// bank-in pending approval (PA). Data.Message s.
        /// </summary>
        private Reply SubmitBankInInfo(FormData form, Dealer dealer)
        {
            string bank = form.Get("Bank").Trim();
            if (!State.Banks.Any(b => string.Equals(b?["name"]?.GetValue<string>(), bank, StringComparison.OrdinalIgnoreCase)))
            {
                return Reply.Fail("Invalid bank");
            }
            if (!TryParseAmount(form.Get("Amount"), out decimal amount))
            {
                return Reply.Fail("Invalid amount");
            }
            BankIn bankIn = NewBankIn(dealer, bank, "Bank-In", amount);
            bankIn.Reference = form.Get("BankReference").Trim();
            bankIn.Remark = form.Get("Remark").Trim();
            State.BankIns.Add(bankIn);
            return Reply.Ok(Message("Bank-in of " + amount.ToString("0.00", CultureInfo.InvariantCulture) + " submitted for approval"));
        }

        /// <summary>
        /// No fields. Data.Percentages: [{Name s, Rate s}], the gateway's charges, the first one
        /// being what a gateway bank-in is charged.
        /// </summary>
        private Reply GetDealerGatewayProcessingFee(FormData form, Dealer dealer)
        {
            JsonArray list = new JsonArray();
            foreach (GatewayFee fee in State.GatewayFees)
            {
                list.Add(new JsonObject { ["Name"] = fee.Name, ["Rate"] = fee.Rate.ToString("0.00", CultureInfo.InvariantCulture) + "%" });
            }
            return Reply.Ok(new JsonObject { ["Percentages"] = list });
        }

        /// <summary>
        /// Fields: Bank (the dealer's gateway, IPAY or EGHL), Amount, Email, Remark. Records an
        /// unpaid (N) gateway bank-in with the first gateway charge as processing fee. Data.BankInInfo
        /// {BankInID s, Reference s, Remark s}; the app opens the gateway and polls the ID.
        /// </summary>
        private Reply SubmitBankInInfoGateway(FormData form, Dealer dealer)
        {
            string gateway = form.Get("Bank").Trim().ToUpperInvariant();
            if (gateway != "IPAY" && gateway != "EGHL")
            {
                return Reply.Fail("Invalid payment gateway");
            }
            if (!TryParseAmount(form.Get("Amount"), out decimal amount))
            {
                return Reply.Fail("Invalid amount");
            }
            decimal rate = State.GatewayFees.Count > 0 ? State.GatewayFees[0].Rate : 0;
            BankIn bankIn = NewBankIn(dealer, gateway, "Online", amount);
            bankIn.IsGateway = true;
            bankIn.Status = "N";
            bankIn.ProcessingFee = Math.Round(amount * rate / 100, 2);
            bankIn.Reference = "BI" + bankIn.Time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (State.BankIns.Count + 1).ToString("000");
            bankIn.Email = form.Get("Email").Trim();
            bankIn.Remark = form.Get("Remark").Trim();
            State.BankIns.Add(bankIn);
            return Reply.Ok(new JsonObject
            {
                ["BankInInfo"] = new JsonObject { ["BankInID"] = bankIn.ID, ["Reference"] = bankIn.Reference, ["Remark"] = bankIn.Remark },
            });
        }

        /// <summary>
        /// Field: Keyword (matched in name, user ID or number; empty lists all). Data.Dealers: the
        /// dealer's active downlines [{DealerID s, Name s, Number s, JoinDate dt, Balance d}].
        /// </summary>
        private Reply GetDownlineDealer(FormData form, Dealer dealer)
        {
            string keyword = form.Get("Keyword").Trim();
            JsonArray list = new JsonArray();
            foreach (Dealer downline in State.Dealers.Where(d => d.IsActive && string.Equals(d.Upline, dealer.UserID, StringComparison.OrdinalIgnoreCase)).OrderBy(d => d.Name))
            {
                if (keyword.Length > 0 && !(downline.Name + " " + downline.UserID + " " + string.Join(" ", downline.Numbers)).Contains(keyword, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                list.Add(new JsonObject
                {
                    ["DealerID"] = downline.DealerID,
                    ["Name"] = downline.Name,
                    ["Number"] = downline.FirstNumber,
                    ["JoinDate"] = Time(downline.JoinDate),
                    ["Balance"] = downline.Balance,
                });
            }
            return Reply.Ok(new JsonObject { ["Dealers"] = list });
        }

        /// <summary>
        /// Fields: DealerID (a downline's GUID), Amount (positive, at most the balance). Moves the
        /// amount from the dealer's balance to the downline's. Data.Message s.
        /// </summary>
        private Reply SubmitTransfer(FormData form, Dealer dealer)
        {
            Dealer? downline = State.FindDealerByIdOrGuid(form.Get("DealerID"));
            if (downline == null || !downline.IsActive || !string.Equals(downline.Upline, dealer.UserID, StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Fail("Invalid dealer");
            }
            if (!TryParseAmount(form.Get("Amount"), out decimal amount))
            {
                return Reply.Fail("Invalid amount");
            }
            if (amount > dealer.Balance)
            {
                return Reply.Fail("Insufficient balance");
            }
            dealer.Balance -= amount;
            downline.Balance += amount;
            State.Transfers.Add(new CreditTransfer
            {
                ID = Guid.NewGuid().ToString().ToUpperInvariant(),
                FromUserID = dealer.UserID,
                ToUserID = downline.UserID,
                Time = State.Now,
                Amount = amount,
            });
            return Reply.Ok(Message("Transferred " + amount.ToString("0.00", CultureInfo.InvariantCulture) + " to " + downline.Name));
        }

        /// <summary>
        /// Fields: LastReceived ("yyyy-MM-dd HH:mm:ss") and Offset, the Time and Offset of the last
        /// movement received (the first page sends the largest of each). Data.Transactions: the
        /// next movements older than that, newest first, at most a page
        /// [{Time dt, Offset i, Amount d, Value d, Description s}].
        /// </summary>
        private Reply GetTransactionListEndLess(FormData form, Dealer dealer)
        {
            if (!TryParseDate(form.Get("LastReceived"), out DateTime last)
                || !int.TryParse(form.Get("Offset").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int offset))
            {
                return Reply.Fail("Invalid paging");
            }
            JsonArray list = new JsonArray();
            foreach (BalanceMovement movement in State.Movements(dealer.UserID)
                .Where(m => Seconds(m.Time) < last || (Seconds(m.Time) == last && m.Offset < offset))
                .OrderByDescending(m => m.Offset).Take(TransactionPageSize))
            {
                list.Add(new JsonObject
                {
                    ["Time"] = Time(movement.Time),
                    ["Offset"] = movement.Offset,
                    ["Amount"] = movement.Amount,
                    ["Value"] = movement.Value,
                    ["Description"] = movement.Description,
                });
            }
            return Reply.Ok(new JsonObject { ["Transactions"] = list });
        }

        private BankIn NewBankIn(Dealer dealer, string bank, string method, decimal amount)
        {
            return new BankIn
            {
                ID = Guid.NewGuid().ToString().ToUpperInvariant(),
                UserID = dealer.UserID,
                Time = State.Now,
                Bank = bank,
                Method = method,
                Amount = amount,
            };
        }

        private static JsonObject BankInJson(BankIn bankIn, Dealer dealer)
        {
            return new JsonObject
            {
                ["DealerName"] = dealer.Name,
                ["Bank"] = bankIn.Bank,
                ["Method"] = bankIn.Method,
                ["Time"] = Time(bankIn.Time),
                ["Credit"] = bankIn.Credit.HasValue ? Time(bankIn.Credit.Value) : "",
                ["Amount"] = bankIn.Amount,
                ["ProcessingFee"] = bankIn.ProcessingFee,
                ["Reference"] = bankIn.Reference,
                ["Status"] = bankIn.Status,
                ["Remark"] = bankIn.Remark,
                ["Reason"] = bankIn.Reason,
                ["PaymentReference"] = bankIn.PaymentReference,
            };
        }

        private static DateTime Seconds(DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond);
        }
    }
}
