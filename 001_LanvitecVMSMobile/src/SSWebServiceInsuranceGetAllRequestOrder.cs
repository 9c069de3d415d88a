/*
 * Downloads insurance request orders for a LastReceived timestamp and builds one
 * SSInsuranceOrderHistory per OrderList element. Each record carries more vehicle detail than the
 * plain order list, plus three nested parts. Flat fields are read through SSJSON helpers from
 * System.Json values. The nested ExtraCovers, Quotations and CoverNote parts are handed to
 * Newtonsoft's JsonConvert by turning each JsonValue back into JSON text. A failed call leaves
 * Records unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Json;
using Newtonsoft.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetAllRequestOrder : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceAllRequestOrder"; } }

		public List<SSInsuranceOrderHistory> Records = new List<SSInsuranceOrderHistory>();
		public SSWebServiceInsuranceGetAllRequestOrder(DateTime DtLast) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			// LastReceived uses the same invariant yyyy-MM-dd HH:mm:ss form as the plain order
			// list, so both requests produce the same timestamp text.
			collParam.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				JsonValue jsonOrderList = json["OrderList"];
				for(int i=0;i<jsonOrderList.Count;i++)
				{
					JsonValue jsonOrder = jsonOrderList[i];
					string StrID = SSJSON.GetStringFromJSONObject(jsonOrder, "ID", "");
					string StrInsuranceOrderCode = SSJSON.GetStringFromJSONObject(jsonOrder, "InsuranceOrderCode", "");
					string StrOrderType = SSJSON.GetStringFromJSONObject(jsonOrder, "OrderType", "");
					string StrReferenceCode = SSJSON.GetStringFromJSONObject(jsonOrder, "ReferenceCode", "");
					string StrStatus = SSJSON.GetStringFromJSONObject(jsonOrder, "Status", "");
					DateTime DtOrder = SSJSON.GetDateTimeFromJSONObject(jsonOrder, "DateTime");
					decimal decAmount = SSJSON.GetDecimalFromJSONObject(jsonOrder, "Amount", 0);
					string StrVehicleNumber = SSJSON.GetStringFromJSONObject(jsonOrder, "VehicleNumber", "");
					string StrOwnerID = SSJSON.GetStringFromJSONObject(jsonOrder, "OwnerID", "");
					string StrVehicleType = SSJSON.GetStringFromJSONObject(jsonOrder, "VehicleType", "");
					string StrBrand = SSJSON.GetStringFromJSONObject(jsonOrder, "Brand", "");
					string StrModel = SSJSON.GetStringFromJSONObject(jsonOrder, "Model", "");
					int iYearMake = SSJSON.GetIntFromJSONObject(jsonOrder, "YearMake", 0);
					int iCC = SSJSON.GetIntFromJSONObject(jsonOrder, "CC", 0);
					// The reply keys ChassisNumber and EngineNumber are read here, while the
					// create and premium requests send ChassisNo and EngineNo.
					string StrChassisNo = SSJSON.GetStringFromJSONObject(jsonOrder, "ChassisNumber", "");
					string StrEngineNo = SSJSON.GetStringFromJSONObject(jsonOrder, "EngineNumber", "");
					decimal decNCD = SSJSON.GetDecimalFromJSONObject(jsonOrder, "NCD", 0);
					// SumInsured is read as a decimal with 0 as the fallback, so a missing value
					// and a real zero look the same.
					decimal decSI = SSJSON.GetDecimalFromJSONObject(jsonOrder, "SumInsured", 0);

					SSInsuranceOrderHistory record = new SSInsuranceOrderHistory();
					record.ID = StrID;
					record.ReferenceCode = StrReferenceCode;
					record.InsuranceOrderCode = StrInsuranceOrderCode;
					record.OrderType = StrOrderType;
					record.Status = StrStatus;
					record.DateTime = DtOrder;
					record.Amount = decAmount;
					record.VehicleNumber = StrVehicleNumber;
					record.OwnerID = StrOwnerID;
					record.VehicleType = StrVehicleType;
					record.Brand = StrBrand;
					record.Model = StrModel;
					record.YearMake = iYearMake;
					record.CC = iCC;
					record.ChassisNumber = StrChassisNo;
					record.EngineNumber = StrEngineNo;
					record.NCD = decNCD;
					record.SumInsured = decSI;

					Records.Add(record);

					// ExtraCovers is expected as a JSON array to match the List target type.
					// Newtonsoft maps its members onto SSInsuranceExtraCoverItem by property name.
					JsonValue jsonExtraCovers = SSJSON.GetJsonValueFromJSONObject(jsonOrder, "ExtraCovers");
					// A nested part may be absent; a null value from the lookup leaves that part
					// of the record unset.
					if (jsonExtraCovers != null)
						record.ExtraCovers = JsonConvert.DeserializeObject<List<SSInsuranceExtraCoverItem>>(jsonExtraCovers.ToString());

					// Quotations follows the same null check and array-to-list conversion as
					// ExtraCovers.
					JsonValue jsonQuotations = SSJSON.GetJsonValueFromJSONObject(jsonOrder, "Quotations");
					if (jsonQuotations != null)
						record.Quotations = JsonConvert.DeserializeObject<List<SSInsuranceRequestOrderQuotation>>(jsonQuotations.ToString());

					// CoverNote is a single object rather than an array, so it deserializes
					// straight into one SSInsuranceCoverNote.
					JsonValue jsonCoverNote = SSJSON.GetJsonValueFromJSONObject(jsonOrder, "CoverNote");
					if (jsonCoverNote != null)
						record.CoverNote = JsonConvert.DeserializeObject<SSInsuranceCoverNote>(jsonCoverNote.ToString());
				}
			}
		}
	}
}
