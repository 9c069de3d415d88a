/*
 * Base for logged-in calls to the dealer service path, adding PIN encryption for requests that
 * carry a PIN.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleDealer : SSWebServiceModuleLogged
    {
        private Lanvitec.Security.Encryption.AES.SSAES m_AES = new Lanvitec.Security.Encryption.AES.SSAES();

        abstract protected String Function { get; }

        override protected String Module
        {
            get { return "/function/vms/dealer.asmx/" + Function; }
        }

        /// <summary>
        /// An empty PIN is sent as empty text; otherwise it goes through Encrypt with the password
        /// followed by the token as the postfix.
        /// </summary>
        protected String EncryptedPIN(String StrPIN)
        {
            if (StrPIN.Length <= 0)
                return "";
            else
                return Encrypt(StrPIN, SSGlobal.Password + SSGlobal.Token);
        }
    }
}
