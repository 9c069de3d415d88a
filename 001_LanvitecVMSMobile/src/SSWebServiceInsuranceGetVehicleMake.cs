/*
 * Fetches the list of vehicle makes with no request parameters and appends one
 * SSInsuranceVehicleMake per MakeList element to Records, in server order.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetVehicleMake : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceVehicleMake"; } }

		public SSInsuranceVehicleMakeList Records = new SSInsuranceVehicleMakeList();
		public SSWebServiceInsuranceGetVehicleMake() : base()
		{
			NameValueCollection collParam = new NameValueCollection();

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				JsonValue jsonMakeList = json["MakeList"];
				for (int i = 0; i < jsonMakeList.Count; i++)
				{
					JsonValue jsonBrand = jsonMakeList[i];
					// The reply's ID becomes BrandCode and Make becomes Brand, each falling back
					// to an empty string when missing.
					string StrBrandCode = SSJSON.GetStringFromJSONObject(jsonBrand, "ID", "");
					string StrBrand = SSJSON.GetStringFromJSONObject(jsonBrand, "Make", "");

					SSInsuranceVehicleMake record = new SSInsuranceVehicleMake();
					record.BrandCode = StrBrandCode;
					record.Brand = StrBrand;

					Records.Add(record);
				}
			}
		}
	}
}
