/*
 * Looks up NCD details for a vehicle by its number and owner ID and copies them into the public
 * NCD object. Every value, including market value, CC, the policy dates and NCDPercent, is stored
 * as the raw reply string with an empty-string fallback. Nothing here parses numbers or dates.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetNCD : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceNCD"; } }

		public SSInsuranceVehicleNCD NCD = new SSInsuranceVehicleNCD();
		public SSWebServiceInsuranceGetNCD(string StrVehicleNumber, string StrOwnerID) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("VehicleNumber", StrVehicleNumber);
			collParam.Add("OwnerID", StrOwnerID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			// On failure no field is written, so NCD keeps whatever its new instance holds.
			if (xml.IsSuccess == true)
			{
				// Reply keys match the property names one to one, so adding a field means adding
				// one more line of this form.
				NCD.VehicleType = SSJSON.GetStringFromJSONObject(json, "VehicleType", "");
				NCD.VehicleRegistrationNo = SSJSON.GetStringFromJSONObject(json, "VehicleRegistrationNo", "");
				NCD.BuiltType = SSJSON.GetStringFromJSONObject(json, "BuiltType", "");
				NCD.MarketValue = SSJSON.GetStringFromJSONObject(json, "MarketValue", "");
				NCD.VehicleMakeCode = SSJSON.GetStringFromJSONObject(json, "VehicleMakeCode", "");
				NCD.VehicleModelCode = SSJSON.GetStringFromJSONObject(json, "VehicleModelCode", "");
				NCD.VehicleModel = SSJSON.GetStringFromJSONObject(json, "VehicleModel", "");
				NCD.VehicleCC = SSJSON.GetStringFromJSONObject(json, "VehicleCC", "");
				NCD.VehicleChassisNo = SSJSON.GetStringFromJSONObject(json, "VehicleChassisNo", "");
				NCD.VehicleEngineNo = SSJSON.GetStringFromJSONObject(json, "VehicleEngineNo", "");
				// The two policy dates stay in whatever text format the server returns; nothing
				// here checks or converts them.
				NCD.PolicyEffectiveDate = SSJSON.GetStringFromJSONObject(json, "PolicyEffectiveDate", "");
				NCD.PolicyExpiryDate = SSJSON.GetStringFromJSONObject(json, "PolicyExpiryDate", "");
				NCD.VehicleMakeYear = SSJSON.GetStringFromJSONObject(json, "VehicleMakeYear", "");
				NCD.NCDPercent = SSJSON.GetStringFromJSONObject(json, "NCDPercent", "");
			}
		}
	}
}
