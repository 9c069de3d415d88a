/*
 * Downloads insurance orders, sending a LastReceived timestamp, and appends one
 * SSInsuranceOrderHistory to Records for each element of the OrderList array, in the order the
 * server lists them. Text fields fall back to empty strings and numeric fields to 0. A failed call
 * adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetAllOrder : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceAllOrder"; } }

		public List<SSInsuranceOrderHistory> Records = new List<SSInsuranceOrderHistory>();
		public SSWebServiceInsuranceGetAllOrder(DateTime DtLast) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			// The pattern uses a 24-hour clock with the invariant culture, so a DtLast at half
			// past two in the afternoon is written with hour 14 regardless of device locale. No
			// time-zone conversion happens, because DateTime.ToString only formats the stored
			// value.
			collParam.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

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
					string StrReferenceCode = SSJSON.GetStringFromJSONObject(jsonOrder, "ReferenceCode", "");
					string StrOrderType = SSJSON.GetStringFromJSONObject(jsonOrder, "OrderType", "");
					string StrStatus = SSJSON.GetStringFromJSONObject(jsonOrder, "Status", "");
					DateTime DtOrder = SSJSON.GetDateTimeFromJSONObject(jsonOrder, "DateTime");
					decimal decAmount = SSJSON.GetDecimalFromJSONObject(jsonOrder, "Amount", 0);
					string StrVehicleNumber = SSJSON.GetStringFromJSONObject(jsonOrder, "VehicleNumber", "");
					string StrOwnerID = SSJSON.GetStringFromJSONObject(jsonOrder, "OwnerID", "");
					string StrVehicleType = SSJSON.GetStringFromJSONObject(jsonOrder, "VehicleType", "");
					// YearMake and CC are parsed as integers and NCD as a decimal, unlike the
					// string values kept by the estimate and NCD lookups.
					int iYearMake = SSJSON.GetIntFromJSONObject(jsonOrder, "YearMake", 0);
					int iCC = SSJSON.GetIntFromJSONObject(jsonOrder, "CC", 0);
					decimal decNCD = SSJSON.GetDecimalFromJSONObject(jsonOrder, "NCD", 0);

					SSInsuranceOrderHistory record = new SSInsuranceOrderHistory();
					record.ID = StrID;
					record.ReferenceCode = StrReferenceCode;
					record.OrderType = StrOrderType;
					record.Status = StrStatus;
					record.DateTime = DtOrder;
					record.Amount = decAmount;
					record.VehicleNumber = StrVehicleNumber;
					record.OwnerID = StrOwnerID;
					record.VehicleType = StrVehicleType;
					record.YearMake = iYearMake;
					record.CC = iCC;
					record.NCD = decNCD;

					Records.Add(record);
				}
			}
		}
	}
}
