using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    // Requests an OTP and keeps the returned "Message" and "OTPID".
    public class SSWebServiceRequestOTP : SSWebServiceModuleLogonLogged
    {
        protected override string Function { get { return "RequestOTP"; } }
        public string Message { get; set; }
        public string OTPID { get; set; }

        public SSWebServiceRequestOTP()
        {
            NameValueCollection Params = new NameValueCollection();
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            var jobj = xml.JSONResult;

            // If it's unsuccessful, keep the description as the message
            if (!Successful)
            {
                Message = xml.Description;
                return;
            }

            // If it's successful, retrieve the following values from the xml.
            OTPID = SSJSON.GetStringFromJSONObject(jobj, "OTPID");
            // Message holds the server's text on success and the failure description otherwise, so
            // it can always be shown.
            Message =  SSJSON.GetStringFromJSONObject(jobj, "Message");
        }
    }
}
