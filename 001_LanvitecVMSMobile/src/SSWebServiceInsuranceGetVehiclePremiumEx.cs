/*
 * Asks for a vehicle premium from an SSInsuranceOrder plus an extra-cover string. On success it
 * replaces Premium with the whole reply deserialized by Newtonsoft, so Premium's properties are
 * filled from reply keys of the same names.
 */
using System.Collections.Specialized;
using System.Json;
using Newtonsoft.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetVehiclePremiumEx : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetVehiclePremiumEx"; } }

		public SSInsuranceVehiclePremium Premium = new SSInsuranceVehiclePremium();
		public SSWebServiceInsuranceGetVehiclePremiumEx(SSInsuranceOrder order, string StrExtraCovers) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			// order and order.Brand are both dereferenced, so neither may be null. Unlike the
			// create request, MarketValue is sent under its own name and QuotationNo is included.
			collParam.Add("QuotationNo", order.QuotationNo);
			collParam.Add("VehicleNumber", order.VehicleNumber);
			collParam.Add("OwnerID", order.OwnerID);
			collParam.Add("BrandCode", order.Brand.BrandCode);
			collParam.Add("MakeYear", order.MakeYear);
			collParam.Add("ModelCode", order.ModelCode);
			collParam.Add("PostCode", order.PostCode);
			collParam.Add("MarketValue", order.MarketValue);
			collParam.Add("ExtraCover", StrExtraCovers);
			// This uses the same invariant year-month-day format as the create request.
			collParam.Add("PolicyEffectiveDate", order.PolicyStartDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
			collParam.Add("EngineNo", order.EngineNumber);
			collParam.Add("ChassisNo", order.ChassisNumber);
			collParam.Add("CC", order.VehicleCC);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				Premium = JsonConvert.DeserializeObject<SSInsuranceVehiclePremium>(xml.JSONResult.ToString());
			}
		}
	}
}
