/*
 * Fetches one bank-in record by its ID and stores it in a single SSBankInHistory field. The reply
 * uses the same BankIns array shape as the full history, so the loop reads only the first element
 * and stops. The field starts as a new empty instance, so callers get a non-null object even when
 * the call fails or the array is empty.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceBankInHistoryByID : SSWebServiceModuleDealer
	{
		protected override string Function { get { return "GetBankInHistoryByID"; } }

		public SSBankInHistory BankInHistory = new SSBankInHistory();

		public SSWebServiceBankInHistoryByID(string StrBankInID) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			// StrBankInID is sent as given under the key BankInID; nothing here checks it for null
			// or empty.
			collParam.Add("BankInID", StrBankInID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			if (Successful == false)
			{
				return;
			}
			JsonValue json = xml.JSONResult["BankIns"];
			for (int i =0; i< json.Count;i++)
			{
				JsonValue jsonBankIn = json[i];

				string StrDealerName = SSJSON.GetStringFromJSONObject(jsonBankIn, "DealerName", "");
				string StrBank = SSJSON.GetStringFromJSONObject(jsonBankIn, "Bank", "");
				string StrMethod = SSJSON.GetStringFromJSONObject(jsonBankIn, "Method", "");
				System.DateTime DtTime = SSJSON.GetDateTimeFromJSONObject(jsonBankIn, "Time");
				System.DateTime DtCreditTime = SSJSON.GetDateTimeFromJSONObject(jsonBankIn, "Credit");
				decimal decAmount = SSJSON.GetDecimalFromJSONObject(jsonBankIn, "Amount", 0);
				decimal decProcessingFee = SSJSON.GetDecimalFromJSONObject(jsonBankIn, "ProcessingFee", 0);
				string StrReference = SSJSON.GetStringFromJSONObject(jsonBankIn, "Reference", "");
				string StrStatus = SSJSON.GetStringFromJSONObject(jsonBankIn, "Status", "");
				string StrRemark = SSJSON.GetStringFromJSONObject(jsonBankIn, "Remark", "");
				string StrReason = SSJSON.GetStringFromJSONObject(jsonBankIn, "Reason", "");
				string StrPaymentReference = SSJSON.GetStringFromJSONObject(jsonBankIn, "PaymentReference", "");

				// The match replaces the field with a fresh object rather than updating the
				// initial one; Code and Bank both hold the Bank value.
				BankInHistory = new SSBankInHistory()
				{
					DealerName = StrDealerName,
					Code = StrBank,
					Bank = StrBank,
					Method = StrMethod,
					ProcessingFee = decProcessingFee,
					Amount = decAmount,
					CreditTime = DtCreditTime,
					Status = StrStatus,
					Reason = StrReason,
					Remark = StrRemark,
					Reference = StrReference,
					PaymentReference = StrPaymentReference,
					Time = DtTime
				};
				break;
			}
		}
	}
}
