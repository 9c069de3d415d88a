/*
 * Fetches a customer's name, contact, IC and an image as a Base64 string by customer ID. On
 * failure all four properties stay null.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceMLGetCustomerInfo : SSWebServiceModuleMerchant
	{
		protected override string Function { get { return "GetCustomerInfo"; } }

		public string Name { get; set; }
		public string IC { get; set; }
		public string Contact { get; set; }
		public string IC_ImageBase64 { get; set; }

		public SSWebServiceMLGetCustomerInfo(string StrCustomerGUID) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("CustomerID", StrCustomerGUID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser json)
		{
			JsonValue jsonData = json.JSONResult;

			if (json.IsSuccess == true)
			{
				Name = SSJSON.GetStringFromJSONObject(jsonData, "Name", "");
				Contact = SSJSON.GetStringFromJSONObject(jsonData, "Contact", "");
				IC = SSJSON.GetStringFromJSONObject(jsonData, "IC", "");
				// The reply key IC_Image_Base64 differs from the property name. The text is stored
				// as received, without conversion to bytes.
				IC_ImageBase64 = SSJSON.GetStringFromJSONObject(jsonData, "IC_Image_Base64", "");
			}
		}
	}
}
