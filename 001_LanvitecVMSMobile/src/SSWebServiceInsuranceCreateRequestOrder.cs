/*
 * Builds an insurance request order from an SSInsuranceOrder and a prepared extra-cover string,
 * sending every field as a named request parameter. On success it fills CoverNote with the
 * returned ID, code and amount. On failure CoverNote keeps the values of its freshly created
 * instance.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceCreateRequestOrder : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "CreateRequestOrder"; } }

		public SSInsurance3rdPartyCoverNote CoverNote = new SSInsurance3rdPartyCoverNote();

		public SSWebServiceInsuranceCreateRequestOrder(SSInsuranceOrder ObjInsuranceOrder, string StrExtraCovers) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("VehicleNumber", ObjInsuranceOrder.VehicleNumber);
			collParam.Add("OwnerID", ObjInsuranceOrder.OwnerID);
			collParam.Add("BrandCode", ObjInsuranceOrder.Brand.BrandCode);
			collParam.Add("MakeYear", ObjInsuranceOrder.MakeYear);
			collParam.Add("ModelCode", ObjInsuranceOrder.ModelCode);
			collParam.Add("ModelName", ObjInsuranceOrder.ModelName);
			// The order's MarketValue is sent under the key SumInsured.
			collParam.Add("SumInsured", ObjInsuranceOrder.MarketValue);
			collParam.Add("InsuranceType", ObjInsuranceOrder.InsuranceType);
			collParam.Add("ExtraCover", StrExtraCovers);
			// Formatting with the invariant culture writes the date as a four-digit year, a
			// two-digit month and a two-digit day joined by hyphens, whatever the device's
			// regional settings.
			collParam.Add("PolicyEffectiveDate", ObjInsuranceOrder.PolicyStartDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            collParam.Add("CC", ObjInsuranceOrder.VehicleCC);
            collParam.Add("EngineNo", ObjInsuranceOrder.EngineNumber);
            collParam.Add("ChassisNo", ObjInsuranceOrder.ChassisNumber);
            collParam.Add("NCD", ObjInsuranceOrder.NCDPercent);
			collParam.Add("PostCode", ObjInsuranceOrder.PostCode);
			collParam.Add("Contact", ObjInsuranceOrder.Contact);
			collParam.Add("Address", ObjInsuranceOrder.Address);
			collParam.Add("Remark", ObjInsuranceOrder.Remark);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				CoverNote.CoverNoteID = SSJSON.GetStringFromJSONObject(json, "CoverNoteID", "");
				CoverNote.CoverNoteCode = SSJSON.GetStringFromJSONObject(json, "CoverNoteCode", "");
				CoverNote.Amount = SSJSON.GetDecimalFromJSONObject(json, "Amount", 0);
			}
		}
	}
}
