/*
 * Changes one of the dealer's PINs. The current and new PIN both pass through EncryptedPIN before
 * being added, and PINType is sent as given.
 */
using System.Collections.Specialized;
using System.Windows;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceDealerSetPIN : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SetDealerPIN"; } }
        public string Message { get; set; } = "";

        public SSWebServiceDealerSetPIN(string PINType, string PIN, string NewPIN)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("PINType", PINType);
            Params.Add("PIN", EncryptedPIN(PIN));
            Params.Add("NewPIN", EncryptedPIN(NewPIN));
            Init(Params);
        }

        protected override void ClearData()
        {
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            var jobj = xml.JSONResult;
            // Successful and Status are taken straight from the parsed reply. Message is read only
            // on success, so a failure leaves Message as it was.
            Successful = xml.IsSuccess;
            Status = xml.Description;
            if (Successful)
            {
                Message = SSJSON.GetStringFromJSONObject(jobj, "Message");
            }
        }


    }
}
