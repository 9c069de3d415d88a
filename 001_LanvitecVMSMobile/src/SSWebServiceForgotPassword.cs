/*
 * Sends a forgot-password request for the given number; the response handler is empty, so nothing
 * from the reply is stored on this object.
 */
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceForgotPassword : SSWebServiceModuleLogon
    {
        protected override string Function { get { return "ForgotPassword"; } }

        public SSWebServiceForgotPassword(string Number)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Number", Number);
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }
    }
}
