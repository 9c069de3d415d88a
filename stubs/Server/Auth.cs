// Part of the backend server stand-in: the checks of a logged call. The app appends Token, Reference
// and Hash to every logged call (SSWebServiceModuleLogged / SSWebServiceModuleLogonLogged, and by hand
// in SSWebServiceSubmitChangePassword), with Hash = Base64(SHA1(UTF8(Token.ToUpper() + Password +
// Reference))) where Password is the one typed at logon.
namespace Stubs.Server
{
    public static class Auth
    {
        /// <summary>The app drops its session and returns to the login page on exactly this text.</summary>
        public const string InvalidToken = "Invalid token";
        public const string InvalidHash = "Invalid hash";
        public const string TwoFactorNeeded = "Two-factor authentication is required";

        public static string LoggedHash(string token, string password, string reference)
        {
            return Crypto.Hash(token.ToUpperInvariant() + password + reference);
        }

        /// <summary>
        /// Checks token, reference and hash. Returns null when the call may go on, with its session
        /// and dealer; otherwise the failure to answer. With fullLogon, a session whose dealer has
        /// two-factor enabled must have passed Validate2Factor.
        /// </summary>
        public static Reply? CheckLogged(ServerState state, FormData form, bool fullLogon, out Session session, out Dealer dealer)
        {
            session = new Session();
            dealer = new Dealer();

            Session? found = state.FindSession(form.Get("Token"));
            if (found == null)
            {
                return Reply.Fail(InvalidToken);
            }
            Dealer? owner = state.FindDealer(found.UserID);
            if (owner == null)
            {
                return Reply.Fail(InvalidToken);
            }
            string reference = form.Get("Reference");
            if (reference.Length == 0 || !Crypto.HashEquals(LoggedHash(found.Token, owner.Password, reference), form.Get("Hash")))
            {
                return Reply.Fail(InvalidHash);
            }
            if (fullLogon && found.TwoFactorPending)
            {
                return Reply.Fail(TwoFactorNeeded);
            }

            found.LastSeen = state.Now;
            session = found;
            dealer = owner;
            return null;
        }
    }
}
