/*
 * WebClient that adjusts every HTTP request it creates.
 */
using System;
using System.Net;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebClient2 : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Non-HTTP requests pass through untouched. For HTTP requests the proxy is cleared and
            // keep-alive with HTTP/1.1 is set, and any failure there is ignored so the request is
            // still returned.
            if (request is HttpWebRequest)
            {
                try
                {
                    (request as HttpWebRequest).Proxy = null;
                    (request as HttpWebRequest).KeepAlive = true;
                    (request as HttpWebRequest).ProtocolVersion = HttpVersion.Version11;
                }
                catch (System.Exception)
                {
                }
            }
            return request;
        }
    }
}
