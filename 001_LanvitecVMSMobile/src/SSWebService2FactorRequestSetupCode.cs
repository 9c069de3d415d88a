/*
 * Requests a two-factor setup key from the server with no extra parameters and exposes it together
 * with the server's message. On failure only Message is set, from the parser's description, and
 * SetupCode keeps its default of null.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebService2FactorRequestSetupCode : SSWebServiceModuleLogonLogged
	{
		protected override string Function { get { return "Create2Factor"; } }

		public string Message { get; set; }
		public string SetupCode { get; set; }

		public SSWebService2FactorRequestSetupCode() : base()
		{
			NameValueCollection collParam = new NameValueCollection();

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
			SetupCode = SSJSON.GetStringFromJSONObject(json, "SetupKey", "");
			Message = SSJSON.GetStringFromJSONObject(json, "Message", "");
		}
	}
}
