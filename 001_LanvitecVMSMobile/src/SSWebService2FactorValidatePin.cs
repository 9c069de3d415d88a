/*
 * Submits a PIN for two-factor validation and turns the reply into a yes/no result with a message.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebService2FactorValidatePin : SSWebServiceModuleLogonLogged
	{
		protected override string Function { get { return "Validate2Factor"; } }

        public bool IsValidated { get; set; }
        public string Message { get; set; }

		public SSWebService2FactorValidatePin(string StrPIN) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
            collParam.Add("PIN", StrPIN);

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
            // Only a Status of exactly 1 counts as validated; 0, which is the fallback passed for
            // a missing Status, or any other number gives false. On failure this line is skipped,
            // so IsValidated keeps its default of false.
            IsValidated = SSJSON.GetIntFromJSONObject(json, "Status", 0) == 1;
			Message = SSJSON.GetStringFromJSONObject(json, "Message", string.Empty);
		}
	}
}
