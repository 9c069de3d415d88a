/*
 * Records a customer visit by sending the customer ID and a temperature reading as strings. The
 * reply handler sets nothing, so the class exposes no result fields of its own.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceMLSetCustomerVisit : SSWebServiceModuleMerchant
	{
		protected override string Function { get { return "SetCustomerVisit"; } }

		public SSWebServiceMLSetCustomerVisit(string StrCustomerGUID, string StrTemperature) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("CustomerID", StrCustomerGUID);
			collParam.Add("Temperature", StrTemperature);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser json)
		{
			JsonValue jsonData = json.JSONResult;

			if (json.IsSuccess == true)
			{
			}
		}
	}
}
