/*
 * Fetches the dealer's bank-in history and turns each element of the BankIns array into an
 * SSBankInHistory appended to the public list. Each field is read through SSJSON helpers. Text and
 * amounts pass an empty string or 0 as the fallback argument, while the two timestamps are read
 * without a fallback. A failed call leaves the list as it was.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceBankInHistory : SSWebServiceModuleDealer
	{
		protected override string Function { get { return "GetBankInHistory"; } }

		public List<SSBankInHistory> BankInHistory = new List<SSBankInHistory>();

		public SSWebServiceBankInHistory() : base()
		{
			NameValueCollection collParam = new NameValueCollection();

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			// Successful is inherited rather than declared here; when it is false, BankIns is
			// never read.
			if (Successful == false)
			{
				return;
			}
			JsonValue json = xml.JSONResult["BankIns"];
			// An empty BankIns array adds nothing, so the list stays empty rather than null.
			for (int i = 0; i < json.Count; i++)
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

				// Code and Bank both take the value of the Bank field; Time comes from Time and
				// CreditTime from Credit.
				BankInHistory.Add(new SSBankInHistory() 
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
					});
			}
		}
	}
}
