/*
 * Fetches vehicle models for a make code and year, sorts them by model name and appends a fixed
 * Other entry at the end. The make code is sent under the key BrandCode.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetVehicleModel : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceVehicleModel"; } }

		public SSInsuranceVehicleModelList Records = new SSInsuranceVehicleModelList();
		public SSWebServiceInsuranceGetVehicleModel(string StrMakeCode, string StrYear) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("BrandCode", StrMakeCode);
			collParam.Add("MakeYear", StrYear);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				JsonValue jsonModelList = json["ModelList"];
				for (int i = 0; i < jsonModelList.Count; i++)
				{
					JsonValue jsonModel = jsonModelList[i];
					string StrModelCode = SSJSON.GetStringFromJSONObject(jsonModel, "ID", "");
					string StrModel = SSJSON.GetStringFromJSONObject(jsonModel, "Model", "");
					string StrCC = SSJSON.GetStringFromJSONObject(jsonModel, "CC", "");

					SSInsuranceVehicleModel record = new SSInsuranceVehicleModel();
					record.Code = StrModelCode;
					record.Model = StrModel;
					record.CC = StrCC;

					Records.Add(record);
				}

				ModelComparer customComparer = new ModelComparer();
				// Sorting before the OTHER entry is added keeps that entry last, whatever position
				// its name would sort to.
				Records.Sort(customComparer);
				Records.Add(new SSInsuranceVehicleModel() { Code = "OTHER", Model = "Other", CC = "" });
			}
		}
	}
	/// <summary>
	/// Orders models by Model using string.CompareTo, which is culture-sensitive. If x.Model is
	/// null, the exception is swallowed and the pair counts as equal. A null y.Model with a
	/// non-null x.Model puts x after y.
	/// </summary>
	public class ModelComparer : IComparer<SSInsuranceVehicleModel>
	{
		public int Compare(SSInsuranceVehicleModel x, SSInsuranceVehicleModel y)
		{
			try
			{
				return (x.Model.CompareTo(y.Model));
			}
			catch
			{
			}
			return 0;
		}
	}
}
