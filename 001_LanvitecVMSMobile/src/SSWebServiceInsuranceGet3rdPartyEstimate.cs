/*
 * Asks for a third-party insurance estimate from vehicle and owner details, all passed as strings,
 * and copies the reply into the public m_estimate object.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGet3rdPartyEstimate : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "Get3rtPartyEstimate"; } }

		public SSInsurance3rdPartyEstimate m_estimate = new SSInsurance3rdPartyEstimate();

		public SSWebServiceInsuranceGet3rdPartyEstimate(string StrVehicleNumber, string StrOwnerID, string StrVehicleType, string StrYear, string StrCC, string StrNCD) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("VehicleNumber", StrVehicleNumber);
			collParam.Add("OwnerID", StrOwnerID);
			collParam.Add("VehicleType", StrVehicleType);
			collParam.Add("Year", StrYear);
			collParam.Add("CC", StrCC);
			collParam.Add("NCD", StrNCD);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;

			// Every estimate field is kept as the raw string from the reply, with an empty string
			// as the fallback, so prices and percentages are not parsed here. On failure
			// m_estimate keeps its initial values.
			if (xml.IsSuccess == true)
			{
				m_estimate.QuotationID = SSJSON.GetStringFromJSONObject(json, "QuotationID", "");
				m_estimate.ActualPrice = SSJSON.GetStringFromJSONObject(json, "ActualPrice", "");
				m_estimate.FinalPrice = SSJSON.GetStringFromJSONObject(json, "FinalPrice", "");
				m_estimate.LoadingAmount = SSJSON.GetStringFromJSONObject(json, "LoadingAmount", "");
				// The reply key is LoadingPercent, while the property is LoadingPercentage.
				m_estimate.LoadingPercentage = SSJSON.GetStringFromJSONObject(json, "LoadingPercent", "");
				m_estimate.Tax = SSJSON.GetStringFromJSONObject(json, "Tax", "");
				m_estimate.Postage = SSJSON.GetStringFromJSONObject(json, "Postage", "");
				m_estimate.NCD = SSJSON.GetStringFromJSONObject(json, "NCD", "");
				m_estimate.TotalYear = SSJSON.GetStringFromJSONObject(json, "TotalYear", "");
			}
		}
	}
}
