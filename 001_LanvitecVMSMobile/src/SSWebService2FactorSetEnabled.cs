/*
 * Sends a one-time password and an on/off flag to change the two-factor setting, then reads back a
 * status number and a message. A failed call only fills Message from the parser's description and
 * leaves OK at 0.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebService2FactorSetEnabled : SSWebServiceModuleLogonLogged
	{
		protected override string Function { get { return "Set2FactorFeature"; } }

		public string Message { get; set; }
		public int OK { get; set; }

		public SSWebService2FactorSetEnabled(string StrOTP, bool Enabled) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("OTP", StrOTP);
            // The flag is sent as the text "1" for true and "0" for false.
            collParam.Add("Enabled", Enabled ? "1" : "0");

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
            if(Successful == false)
            {
                Message = xml.Description;
                return;
            }
			OK = SSJSON.GetIntFromJSONObject(json, "Status", 0);
			Message = SSJSON.GetStringFromJSONObject(json, "Message", "");
		}
	}
}
