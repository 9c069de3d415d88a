/*
 * Sends a chosen state ID and district ID to the "SetStateDistrict" function and exposes a single
 * message for the user. On failure, Message holds the reply's description. On success, it holds
 * the reply's "Message" field, or an empty string when the lookup yields its default.
 */
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitStateDistrict : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "SetStateDistrict";
            }
        }

        public string Message { get; set; } = "";

        public SSWebServiceSubmitStateDistrict(string StrStateID, string StrDistrictID)
        {
            NameValueCollection Data = new NameValueCollection();

            Data.Add("StateID", StrStateID);
            Data.Add("DistrictID", StrDistrictID);
            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            JsonValue json = xml.JSONResult;
            if (!Successful)
            {
                Message = xml.Description;
                return;
            }

            Message = SSJSON.GetStringFromJSONObject(json, "Message", "");
        }
    }
}
