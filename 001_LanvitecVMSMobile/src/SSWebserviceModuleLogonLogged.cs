/*
 * Logon-service calls that carry a session: adds the same Token, Reference and Hash fields as the
 * logged-in base, but does not skip the call when the token is blank.
 */
using System;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModuleLogonLogged : SSWebServiceModuleLogon
    {
        override protected void Init(NameValueCollection collection)
        {
            String StrReference = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            String StrHash = (new SSHash().GetHash(SSGlobal.Token.ToUpper() + SSGlobal.Password + StrReference));

            collection.Add("Token", SSGlobal.Token);
            collection.Add("Reference", StrReference);
            collection.Add("Hash", StrHash);

            base.Init(collection);
        }
    }
}
