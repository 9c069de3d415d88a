// Part of the backend server stand-in: /function/user/logon.asmx, the logon module.
// Verify, ForgotPassword and RegisterDealer carry no session. RequestOTP, Create2Factor,
// Set2FactorFeature and Validate2Factor are logged calls (Token, Reference, Hash appended; sent even
// with an empty token). ChangePassword adds the same three fields by hand.
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed class LogonModule : ServiceModule
    {
        public LogonModule(ServerState state) : base(state)
        {
            Functions["Verify"] = Verify;
            Functions["ForgotPassword"] = ForgotPassword;
            Functions["RegisterDealer"] = RegisterDealer;
            Functions["ChangePassword"] = ChangePassword;
            Functions["RequestOTP"] = RequestOTP;
            Functions["Create2Factor"] = Create2Factor;
            Functions["Set2FactorFeature"] = Set2FactorFeature;
            Functions["Validate2Factor"] = Validate2Factor;
        }

        public override string Path
        {
            get { return "/function/user/logon.asmx"; }
        }

        /// <summary>
        /// Fields: Version, Device (AES with postfix Password + Reference), UserID, Reference,
        /// Hash = H(UserID.ToUpper() + Password + Reference). A token is issued on success.
        /// </summary>
        private Reply Verify(FormData form)
        {
            string userId = form.Get("UserID");
            string reference = form.Get("Reference");
            if (userId.Trim().Length == 0 || reference.Length == 0 || form.Get("Hash").Length == 0)
            {
                return Reply.Fail("User ID and Password cannot be empty");
            }
            if (!VersionAccepted(form.Get("Version")))
            {
                return Reply.Fail("This version of the app is no longer supported. Please update to version " + State.Settings.MinimumVersion + " or later.");
            }

            Dealer? dealer = State.FindDealer(userId);
            if (dealer != null && !dealer.IsActive)
            {
                // A registration's password is only sent once it is approved.
                return Reply.Fail("Your registration is pending approval");
            }
            if (dealer == null || !Crypto.HashEquals(Crypto.Hash(userId.ToUpperInvariant() + dealer.Password + reference), form.Get("Hash")))
            {
                return Reply.Fail("Invalid User ID or Password");
            }
            string? device = Crypto.Decrypt(form.Get("Device"), State.Settings.EncryptionKey, dealer.Password + reference);
            if (string.IsNullOrWhiteSpace(device))
            {
                return Reply.Fail("Invalid device");
            }

            dealer.LastDevice = device;
            Session session = State.NewSession(dealer, device);
            JsonObject data = new JsonObject
            {
                ["Token"] = session.Token,
                ["DealerID"] = dealer.DealerID,
                ["TwoFactorRequired"] = TwoFactorRequired(dealer),
                ["StateDistrictRequired"] = dealer.StateID.Length == 0 || dealer.DistrictID.Length == 0,
                ["LogoCode"] = State.Branding.LogoCode,
                ["CompanyName"] = State.Branding.CompanyName,
                ["SupportMobile"] = State.Branding.SupportMobile,
                ["SupportEmail"] = State.Branding.SupportEmail,
                ["SupportFacebook"] = State.Branding.SupportFacebook,
                ["SpecialMessage"] = dealer.SpecialMessage,
                ["ReceiptAnnouncement"] = State.Branding.ReceiptAnnouncement,
                ["PaymentGateway"] = dealer.PaymentGateway.Length > 0 ? dealer.PaymentGateway : State.Branding.PaymentGateway,
                ["FeatureShoppingEnabled"] = dealer.Features.Shopping,
                ["FeatureVisitEnabled"] = dealer.Features.Visit,
                ["FeatureInsuranceEnabled"] = dealer.Features.Insurance,
                ["FeatureJomPayEnabled"] = dealer.Features.JomPay,
                // Not read by SSWebServiceLogon (GetDealerSummary carries them to the app).
                ["Name"] = dealer.Name,
                ["Balance"] = dealer.Balance,
                ["HasPIN"] = dealer.HasPIN,
            };
            return Reply.Ok(data);
        }

        private static int TwoFactorRequired(Dealer dealer)
        {
            switch (dealer.TwoFactor)
            {
                case TwoFactorState.NeedsSetup:
                    return 1;
                case TwoFactorState.Enabled:
                    return 2;
                default:
                    return 0;
            }
        }

        private bool VersionAccepted(string version)
        {
            if (!Version.TryParse(version.Trim(), out Version? given))
            {
                return false;
            }
            if (!Version.TryParse(State.Settings.MinimumVersion, out Version? minimum))
            {
                return true;
            }
            return given >= minimum;
        }

        /// <summary>
        /// Field: Number. A registered, active number gets a new password by SMS.
        /// </summary>
        private Reply ForgotPassword(FormData form)
        {
            string number = ServerState.NormalizeNumber(form.Get("Number"));
            if (number.Length == 0)
            {
                return Reply.Fail("Please enter your mobile number to continue.");
            }
            Dealer? dealer = State.FindDealerByNumber(number);
            if (dealer == null)
            {
                return Reply.Fail("This mobile number is not registered");
            }
            if (!dealer.IsActive)
            {
                return Reply.Fail("Your registration is pending approval");
            }

            dealer.Password = Crypto.RandomPassword();
            State.EndSessions(dealer.UserID);
            State.SendSms(number, dealer.UserID, "Your new password for " + dealer.UserID + " is " + dealer.Password + ".");
            return Reply.Ok(null, "A new password has been sent to your mobile number by SMS");
        }

        /// <summary>
        /// Fields: Name, Numbers (one number), IntroducerID, ImageIC, ImageSelfie, ImageBorangA,
        /// ImageBorangD, ImageUtility (Base64 or ""), OTPID, OTP. Adds a pending dealer whose user ID
        /// is the number.
        /// </summary>
        private Reply RegisterDealer(FormData form)
        {
            string name = form.Get("Name").Trim();
            string number = ServerState.NormalizeNumber(form.Get("Numbers"));
            if (name.Length == 0)
            {
                return Reply.Fail("Please enter your name");
            }
            if (!ValidNumber(number))
            {
                return Reply.Fail("Invalid mobile number");
            }
            if (State.FindDealerByNumber(number) != null || State.FindDealer(number) != null)
            {
                return Reply.Fail("This mobile number is already registered");
            }

            string upline = "";
            string introducer = form.Get("IntroducerID").Trim();
            if (introducer.Length > 0)
            {
                Dealer? introducerDealer = State.FindDealerByIdOrGuid(introducer);
                if (introducerDealer == null || !introducerDealer.IsActive)
                {
                    return Reply.Fail("Invalid introducer");
                }
                upline = introducerDealer.UserID;
            }

            foreach (string field in new[] { "ImageIC", "ImageSelfie", "ImageUtility" })
            {
                if (form.Get(field).Length == 0)
                {
                    return Reply.Fail("Please attach all the required photos");
                }
            }
            foreach (string field in new[] { "ImageIC", "ImageSelfie", "ImageBorangA", "ImageBorangD", "ImageUtility" })
            {
                if (form.Get(field).Length > 0 && !IsBase64(form.Get(field)))
                {
                    return Reply.Fail("Invalid photo");
                }
            }
            if (form.Get("OTPID").Length == 0)
            {
                return Reply.Fail("Please request an OTP first");
            }
            if (!State.ConsumeOtp(form.Get("OTPID"), "", form.Get("OTP")))
            {
                return Reply.Fail("Invalid OTP");
            }

            Dealer dealer = new Dealer
            {
                UserID = number,
                Password = Crypto.RandomPassword(),
                DealerID = Guid.NewGuid().ToString().ToUpperInvariant(),
                Name = name,
                Numbers = new List<string> { number },
                Upline = upline,
                Status = "Pending",
                JoinDate = State.Now,
            };
            State.Dealers.Add(dealer);
            return Reply.Ok(Message("Registration received for " + name + ". You will receive an SMS when it is approved."));
        }

        private static bool ValidNumber(string number)
        {
            if (number.Length < 10 || number.LastIndexOf('+') > 0)
            {
                return false;
            }
            return number.All(c => char.IsAsciiDigit(c) || c == '+');
        }

        private static bool IsBase64(string text)
        {
            byte[] buffer = new byte[text.Length];
            return Convert.TryFromBase64String(text, buffer, out int _);
        }

        /// <summary>
        /// Fields: OldPassword, NewPassword, Token, Reference, Hash (hashed with the password held
        /// before the change).
        /// </summary>
        private Reply ChangePassword(FormData form)
        {
            Reply? failure = Auth.CheckLogged(State, form, true, out Session session, out Dealer dealer);
            if (failure != null)
            {
                return failure;
            }
            string oldPassword = form.Get("OldPassword");
            string newPassword = form.Get("NewPassword");
            if (oldPassword != dealer.Password)
            {
                return Reply.Fail("Current password is incorrect");
            }
            if (newPassword.Trim().Length < State.Settings.MinimumPasswordLength)
            {
                return Reply.Fail("New password must have at least " + State.Settings.MinimumPasswordLength + " characters");
            }
            if (newPassword == oldPassword)
            {
                return Reply.Fail("New password must be different from the current password");
            }

            dealer.Password = newPassword;
            foreach (Session other in State.Sessions.Values.Where(s => s.UserID == dealer.UserID && s.Token != session.Token).ToList())
            {
                State.Sessions.Remove(other.Token);
            }
            return Reply.Ok(Message("Password changed"));
        }

        /// <summary>
        /// No fields of its own. With a token the code goes to the dealer's first number; with an
        /// empty token (sign-up) it is issued under an OTPID only.
        /// </summary>
        private Reply RequestOTP(FormData form)
        {
            if (form.Get("Token").Length == 0)
            {
                if (!AnonymousHashAccepted(form.Get("Reference"), form.Get("Hash")))
                {
                    return Reply.Fail(Auth.InvalidHash);
                }
                OtpRecord signup = State.IssueOtp(null);
                return Reply.Ok(new JsonObject
                {
                    ["OTPID"] = signup.OTPID,
                    ["Message"] = "OTP has been sent",
                });
            }

            Reply? failure = Auth.CheckLogged(State, form, false, out Session _, out Dealer dealer);
            if (failure != null)
            {
                return failure;
            }
            OtpRecord otp = State.IssueOtp(dealer);
            return Reply.Ok(new JsonObject
            {
                ["OTPID"] = otp.OTPID,
                ["Message"] = "OTP has been sent to " + MaskNumber(dealer.FirstNumber),
            });
        }

        /// <summary>
        /// Before logon the app hashes "" + SSGlobal.Password + Reference, and SSGlobal.Password is
        /// empty, or the password of the dealer who logged out last (logout keeps it).
        /// </summary>
        private bool AnonymousHashAccepted(string reference, string hash)
        {
            if (reference.Length == 0)
            {
                return false;
            }
            if (Crypto.HashEquals(Crypto.Hash(reference), hash))
            {
                return true;
            }
            return State.Dealers.Any(d => Crypto.HashEquals(Crypto.Hash(d.Password + reference), hash));
        }

        private static string MaskNumber(string number)
        {
            if (number.Length <= 4)
            {
                return number;
            }
            return new string('*', number.Length - 4) + number.Substring(number.Length - 4);
        }

        /// <summary>
        /// Issues a new TOTP secret (Data.SetupKey) and turns two-factor on for the dealer.
        /// </summary>
        private Reply Create2Factor(FormData form)
        {
            Reply? failure = Auth.CheckLogged(State, form, false, out Session session, out Dealer dealer);
            if (failure != null)
            {
                return failure;
            }
            if (session.TwoFactorPending)
            {
                return Reply.Fail("Two-factor authentication is already set up");
            }
            dealer.TwoFactorSecret = Crypto.NewTwoFactorSecret();
            dealer.TwoFactor = TwoFactorState.Enabled;
            return Reply.Ok(new JsonObject
            {
                ["SetupKey"] = dealer.TwoFactorSecret,
                ["Message"] = "Enter this setup key in your authenticator app, then log in again.",
            });
        }

        /// <summary>
        /// Fields: OTP (from RequestOTP), Enabled ("1"/"0"). Answers Data.Status 1 when done.
        /// </summary>
        private Reply Set2FactorFeature(FormData form)
        {
            Reply? failure = Auth.CheckLogged(State, form, false, out Session session, out Dealer dealer);
            if (failure != null)
            {
                return failure;
            }
            string enabled = form.Get("Enabled");
            if (enabled != "0" && enabled != "1")
            {
                return Reply.Fail("Invalid request");
            }
            if (session.TwoFactorPending)
            {
                return Reply.Fail(Auth.TwoFactorNeeded);
            }
            if (!State.ConsumeOtp("", dealer.UserID, form.Get("OTP")))
            {
                return Reply.Fail("Invalid OTP");
            }

            string message;
            if (enabled == "0")
            {
                dealer.TwoFactor = TwoFactorState.None;
                dealer.TwoFactorSecret = "";
                message = "Two-factor authentication is disabled";
            }
            else
            {
                dealer.TwoFactor = dealer.TwoFactorSecret.Length > 0 ? TwoFactorState.Enabled : TwoFactorState.NeedsSetup;
                message = "Two-factor authentication is enabled";
            }
            return Reply.Ok(new JsonObject
            {
                ["Status"] = 1,
                ["Message"] = message,
            });
        }

        /// <summary>
        /// Field: PIN (the authenticator code, plain). Data.Status 1 means validated, 0 wrong code.
        /// </summary>
        private Reply Validate2Factor(FormData form)
        {
            Reply? failure = Auth.CheckLogged(State, form, false, out Session session, out Dealer dealer);
            if (failure != null)
            {
                return failure;
            }
            if (dealer.TwoFactor != TwoFactorState.Enabled)
            {
                return Reply.Fail("Two-factor authentication is not set up");
            }
            string pin = form.Get("PIN").Trim();
            if (pin.Length != 6 || !Crypto.TotpMatches(dealer.TwoFactorSecret, pin, DateTimeOffset.UtcNow))
            {
                return Reply.Ok(new JsonObject
                {
                    ["Status"] = 0,
                    ["Message"] = "Incorrect PIN",
                });
            }
            session.TwoFactorPending = false;
            return Reply.Ok(new JsonObject
            {
                ["Status"] = 1,
                ["Message"] = "Validated",
            });
        }
    }
}
