/*
 * Sends the push token held in SSGlobal.PushToken to the server's "SubmitPushToken" function. The
 * token is read when the object is built, so a token set afterwards is not sent, and the reply is
 * not read.
 */
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitPushToken : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "SubmitPushToken";
            }
        }
        public string TopupID = "";

        public SSWebServiceSubmitPushToken()
        {
            NameValueCollection Data = new NameValueCollection();
            Data.Add("PushToken", SSGlobal.PushToken);

            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }

    }
}
