/*
 * Adds session fields to each request of a logged-in call, and skips the call when the held token
 * is blank.
 */
using System;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleLogged : SSWebServiceModule
    {
        override protected void Init(NameValueCollection collection)
        {
            // Reference is the local time to the millisecond as 17 digits, fixed at construction,
            // and the hash ties it to the upper-cased token and the password.
            String StrReference = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            String StrHash = (new SSHash().GetHash(SSGlobal.Token.ToUpper() + SSGlobal.Password + StrReference));

            collection.Add("Token", SSGlobal.Token);
            collection.Add("Reference", StrReference);
            collection.Add("Hash", StrHash);

            base.Init(collection);
        }
        public override void Start()
        {
            try
            {
                if (SSGlobal.Token.Trim().Length <= 0)
                    return;
            }
            catch { }

            base.Start();
        }
    }
}
