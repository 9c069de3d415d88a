// Part of the backend server stand-in: the in-memory state (dealers, sessions, one-time codes, the
// SMS outbox, master data) and the public hooks a test may call. It is filled from data/seed.json
// (see Seed.cs). Every request handler runs while holding Sync, and so does every hook.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Stubs.Server
{
    [JsonConverter(typeof(JsonStringEnumConverter<TwoFactorState>))]
    public enum TwoFactorState
    {
        /// <summary>No second factor: Verify answers TwoFactorRequired 0.</summary>
        None,
        /// <summary>The dealer must set one up: Verify answers 1 and the app opens the setup pages.</summary>
        NeedsSetup,
        /// <summary>A secret is set: Verify answers 2 and the app asks for the code.</summary>
        Enabled,
    }

    public sealed class DealerFeatures
    {
        public bool Shopping { get; set; }
        public bool Visit { get; set; }
        public bool Insurance { get; set; }
        public bool JomPay { get; set; }

        public DealerFeatures Clone()
        {
            return (DealerFeatures)MemberwiseClone();
        }
    }

    public sealed class Dealer
    {
        public string UserID { get; set; } = "";
        public string Password { get; set; } = "";
        /// <summary>The dealer's GUID, sent as DealerID at logon.</summary>
        public string DealerID { get; set; } = "";
        public string Name { get; set; } = "";
        public List<string> Numbers { get; set; } = new List<string>();
        public decimal Balance { get; set; }
        /// <summary>Transaction PIN; empty means the dealer has none.</summary>
        public string PIN { get; set; } = "";
        public TwoFactorState TwoFactor { get; set; }
        /// <summary>Base32 TOTP secret; set when TwoFactor is Enabled.</summary>
        public string TwoFactorSecret { get; set; } = "";
        /// <summary>Empty until the dealer picks a state and district.</summary>
        public string StateID { get; set; } = "";
        public string DistrictID { get; set; } = "";
        /// <summary>UserID of the introducing dealer; empty for the company's own dealers.</summary>
        public string Upline { get; set; } = "";
        /// <summary>"Active" can log on; "Pending" is a registration not yet approved.</summary>
        public string Status { get; set; } = "Active";
        public DateTime JoinDate { get; set; }
        public string PaymentGateway { get; set; } = "";
        public string SpecialMessage { get; set; } = "";
        public DealerFeatures Features { get; set; } = new DealerFeatures();
        /// <summary>Device id decrypted from the last logon.</summary>
        public string LastDevice { get; set; } = "";
        /// <summary>Push-notification token from the last SubmitPushToken; empty until one is sent.</summary>
        public string PushToken { get; set; } = "";

        public bool HasPIN
        {
            get { return PIN.Length > 0; }
        }

        public bool IsActive
        {
            get { return string.Equals(Status, "Active", StringComparison.OrdinalIgnoreCase); }
        }

        public string FirstNumber
        {
            get { return Numbers.Count > 0 ? Numbers[0] : ""; }
        }

        public Dealer Clone()
        {
            Dealer copy = (Dealer)MemberwiseClone();
            copy.Numbers = new List<string>(Numbers);
            copy.Features = Features.Clone();
            return copy;
        }
    }

    public sealed class Session
    {
        public string Token { get; set; } = "";
        public string UserID { get; set; } = "";
        public string Device { get; set; } = "";
        public DateTime Created { get; set; }
        public DateTime LastSeen { get; set; }
        /// <summary>True while a dealer with two-factor enabled has not yet passed Validate2Factor.</summary>
        public bool TwoFactorPending { get; set; }
    }

    public sealed class OtpRecord
    {
        public string OTPID { get; set; } = "";
        public string Code { get; set; } = "";
        /// <summary>Empty for a code asked for before logon (sign-up).</summary>
        public string UserID { get; set; } = "";
        public DateTime Issued { get; set; }
        public bool Used { get; set; }
    }

    public sealed class SmsMessage
    {
        /// <summary>Empty when the number is not known (a sign-up OTP is requested without one).</summary>
        public string Number { get; set; } = "";
        public string UserID { get; set; } = "";
        public string Text { get; set; } = "";
        public DateTime Time { get; set; }
    }

    public sealed class Announcement
    {
        public DateTime Time { get; set; }
        public string Message { get; set; } = "";
        /// <summary>A picture and a link: paths on this server (e.g. "/vms/image/x.png"), or empty.</summary>
        public string Image { get; set; } = "";
        public string URL { get; set; } = "";
    }

    public sealed class Notification
    {
        /// <summary>Empty means every dealer.</summary>
        public string UserID { get; set; } = "";
        public DateTime Time { get; set; }
        public string Message { get; set; } = "";
    }

    /// <summary>
    /// One sale made by a dealer (a flexi top-up, a softpin or a bill payment).
    /// </summary>
    public sealed class Transaction
    {
        public string ID { get; set; } = "";
        /// <summary>UserID of the dealer who made the sale.</summary>
        public string UserID { get; set; } = "";
        public DateTime Time { get; set; }
        /// <summary>"Flexi", "Softpin" or "Bill", as the app's ReportType names them.</summary>
        public string Type { get; set; } = "";
        /// <summary>Operator or payee code; the sales report groups by it.</summary>
        public string Product { get; set; } = "";
        public string ProductName { get; set; } = "";
        public string Image { get; set; } = "";
        public decimal Amount { get; set; }
        /// <summary>The dealer's commission on this sale.</summary>
        public decimal Profit { get; set; }
        /// <summary>A status letter of SSStatusMapping; S, C and A count as completed sales.</summary>
        public string Status { get; set; } = "S";

        public bool IsCompleted
        {
            get { return Status == "S" || Status == "C" || Status == "A"; }
        }
    }

    public sealed class District
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public sealed class StateInfo
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public List<District> Districts { get; set; } = new List<District>();
    }

    public sealed class Branding
    {
        public string LogoCode { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string SupportMobile { get; set; } = "";
        public string SupportEmail { get; set; } = "";
        public string SupportFacebook { get; set; } = "";
        public string ReceiptAnnouncement { get; set; } = "";
        public string PaymentGateway { get; set; } = "IPAY";
    }

    public sealed class ServerSettings
    {
        /// <summary>SSSetting.SETTING_EncryptionKey of the app.</summary>
        public string EncryptionKey { get; set; } = "";
        /// <summary>Logons sending an older Version are refused.</summary>
        public string MinimumVersion { get; set; } = "1.0";
        /// <summary>A session unused this long answers "Invalid token".</summary>
        public int SessionMinutes { get; set; } = 120;
        public int OtpMinutes { get; set; } = 5;
        public int MinimumPasswordLength { get; set; } = 6;
    }

    public sealed partial class ServerState
    {
        public object Sync { get; } = new object();

        public ServerSettings Settings { get; set; } = new ServerSettings();
        public Branding Branding { get; set; } = new Branding();
        public List<Dealer> Dealers { get; } = new List<Dealer>();
        public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>(StringComparer.Ordinal);
        public List<OtpRecord> Otps { get; } = new List<OtpRecord>();
        public List<SmsMessage> Outbox { get; } = new List<SmsMessage>();
        public List<Announcement> Announcements { get; } = new List<Announcement>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<Transaction> Transactions { get; } = new List<Transaction>();
        public List<StateInfo> States { get; } = new List<StateInfo>();

        /// <summary>Entries of /text/operator_list.txt, as the app reads them (lower-case keys).</summary>
        public JsonArray Operators { get; set; } = new JsonArray();
        /// <summary>Entries of /text/billpay_list.txt.</summary>
        public JsonArray BillPayees { get; set; } = new JsonArray();
        /// <summary>Entries of /text/bank_list.txt and the account name shown with them.</summary>
        public JsonArray Banks { get; set; } = new JsonArray();
        public string BankAccountName { get; set; } = "";
        /// <summary>Categories of the shopping list.</summary>
        public JsonArray Shopping { get; set; } = new JsonArray();
        /// <summary>Small HTML pages by name (tnc, refund, privacy).</summary>
        public Dictionary<string, string> Pages { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The address the app reached this server at ("http://127.0.0.1:5080"), set for each call.</summary>
        public string Origin { get; set; } = "";

        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        // ---- lookups used by the modules (callers hold Sync) ----

        public Dealer? FindDealer(string userId)
        {
            string id = userId.Trim();
            return Dealers.FirstOrDefault(d => string.Equals(d.UserID, id, StringComparison.OrdinalIgnoreCase));
        }

        public Dealer? FindDealerByNumber(string number)
        {
            string wanted = NormalizeNumber(number);
            if (wanted.Length == 0)
            {
                return null;
            }
            return Dealers.FirstOrDefault(d => d.Numbers.Any(n => NormalizeNumber(n) == wanted));
        }

        public Dealer? FindDealerByIdOrGuid(string id)
        {
            string wanted = id.Trim();
            return Dealers.FirstOrDefault(d => string.Equals(d.DealerID, wanted, StringComparison.OrdinalIgnoreCase))
                ?? FindDealer(wanted);
        }

        public static string NormalizeNumber(string number)
        {
            return number.Trim().Replace(" ", "").Replace("-", "");
        }

        public Session NewSession(Dealer dealer, string device)
        {
            Session session = new Session
            {
                Token = Guid.NewGuid().ToString("N"),
                UserID = dealer.UserID,
                Device = device,
                Created = Now,
                LastSeen = Now,
                TwoFactorPending = dealer.TwoFactor == TwoFactorState.Enabled,
            };
            Sessions[session.Token] = session;
            return session;
        }

        /// <summary>
        /// The live session for a token, or null when it is unknown, expired, or its dealer is gone.
        /// </summary>
        public Session? FindSession(string token)
        {
            if (token.Length == 0 || !Sessions.TryGetValue(token, out Session? session))
            {
                return null;
            }
            if (Now - session.LastSeen > TimeSpan.FromMinutes(Settings.SessionMinutes) || FindDealer(session.UserID) == null)
            {
                Sessions.Remove(token);
                return null;
            }
            return session;
        }

        public void EndSessions(string userId)
        {
            foreach (string token in Sessions.Values.Where(s => string.Equals(s.UserID, userId, StringComparison.OrdinalIgnoreCase)).Select(s => s.Token).ToList())
            {
                Sessions.Remove(token);
            }
        }

        /// <summary>
        /// Issues a 6-digit one-time code and "sends" it by SMS to the dealer's first number.
        /// </summary>
        public OtpRecord IssueOtp(Dealer? dealer)
        {
            OtpRecord otp = new OtpRecord
            {
                OTPID = Guid.NewGuid().ToString().ToUpperInvariant(),
                Code = Crypto.RandomDigits(6),
                UserID = dealer?.UserID ?? "",
                Issued = Now,
            };
            Otps.Add(otp);
            SendSms(dealer?.FirstNumber ?? "", otp.UserID, "Your OTP is " + otp.Code + ". It is valid for " + Settings.OtpMinutes + " minutes.");
            return otp;
        }

        /// <summary>
        /// Uses up the code when it is the one issued under that id (or, with no id, the latest one
        /// issued for the dealer), still unused and not expired.
        /// </summary>
        public bool ConsumeOtp(string otpId, string userId, string code)
        {
            OtpRecord? otp;
            if (otpId.Length > 0)
            {
                otp = Otps.FirstOrDefault(o => o.OTPID == otpId.Trim());
            }
            else
            {
                otp = Otps.LastOrDefault(o => o.UserID.Length > 0 && string.Equals(o.UserID, userId, StringComparison.OrdinalIgnoreCase));
            }
            if (otp == null || otp.Used || otp.Code != code.Trim())
            {
                return false;
            }
            if (Now - otp.Issued > TimeSpan.FromMinutes(Settings.OtpMinutes))
            {
                return false;
            }
            otp.Used = true;
            return true;
        }

        public void SendSms(string number, string userId, string text)
        {
            Outbox.Add(new SmsMessage { Number = number, UserID = userId, Text = text, Time = Now });
        }

        // ---- hooks for tests (each takes the lock itself) ----

        /// <summary>The code of the latest OTP issued for a dealer (RequestOTP with its token), or null.</summary>
        public string? LastOtp(string userId)
        {
            lock (Sync)
            {
                return Otps.LastOrDefault(o => string.Equals(o.UserID, userId, StringComparison.OrdinalIgnoreCase) && o.UserID.Length > 0)?.Code;
            }
        }

        /// <summary>The code of the latest OTP asked for before logon (sign-up), or null.</summary>
        public string? LastSignupOtp()
        {
            lock (Sync)
            {
                return Otps.LastOrDefault(o => o.UserID.Length == 0)?.Code;
            }
        }

        /// <summary>The code issued under an OTPID, or null.</summary>
        public string? OtpCode(string otpId)
        {
            lock (Sync)
            {
                return Otps.FirstOrDefault(o => o.OTPID == otpId)?.Code;
            }
        }

        /// <summary>The dealer's current two-factor (TOTP) code, or null when none is set up.</summary>
        public string? TwoFactorCode(string userId)
        {
            lock (Sync)
            {
                Dealer? dealer = FindDealer(userId);
                if (dealer == null || dealer.TwoFactorSecret.Length == 0)
                {
                    return null;
                }
                return Crypto.TotpCode(dealer.TwoFactorSecret, DateTimeOffset.UtcNow);
            }
        }

        /// <summary>The text of the latest SMS sent to a number (or to a dealer's user ID), or null.</summary>
        public string? LastSms(string numberOrUserId)
        {
            lock (Sync)
            {
                string wanted = NormalizeNumber(numberOrUserId);
                return Outbox.LastOrDefault(m => NormalizeNumber(m.Number) == wanted
                    || string.Equals(m.UserID, numberOrUserId, StringComparison.OrdinalIgnoreCase))?.Text;
            }
        }

        /// <summary>Makes a registered (pending) dealer able to log on and texts it its password.</summary>
        public bool ApproveDealer(string userId)
        {
            lock (Sync)
            {
                Dealer? dealer = FindDealer(userId);
                if (dealer == null)
                {
                    return false;
                }
                dealer.Status = "Active";
                SendSms(dealer.FirstNumber, dealer.UserID, "Your registration is approved. User ID " + dealer.UserID + ", password " + dealer.Password + ".");
                return true;
            }
        }

        /// <summary>Ends every session of a dealer, so its next logged call answers "Invalid token".</summary>
        public void ExpireSessions(string userId)
        {
            lock (Sync)
            {
                EndSessions(userId);
            }
        }

        /// <summary>A copy of the dealer's record as the server holds it, or null.</summary>
        public Dealer? GetDealer(string userId)
        {
            lock (Sync)
            {
                Dealer? dealer = FindDealer(userId);
                if (dealer == null)
                {
                    return null;
                }
                return dealer.Clone();
            }
        }
    }
}
