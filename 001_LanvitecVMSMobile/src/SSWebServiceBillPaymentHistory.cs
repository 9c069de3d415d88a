/*
 * Fetches bill payment history newer than a cutoff and turns each returned payment into a record.
 * The constructor formats the cutoff into the only request parameter and passes it to Init. When
 * the reply arrives, Web_OnCompleted reads the "Payments" array and appends one
 * SSBillPaymentHistory per element to Records. Records is not cleared anywhere in this class, so a
 * reused instance keeps adding to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceBillPaymentHistory : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetBillPaymentHistoryEndLess"; } }
        /// <summary>
        /// Filled in the order of the "Payments" array, with one entry per element.
        /// </summary>
        public List<SSBillPaymentHistory> Records = new List<SSBillPaymentHistory>();

        public SSWebServiceBillPaymentHistory(DateTime DtLast)
        {
            NameValueCollection Params = new NameValueCollection();
            // The cutoff is sent with 24-hour time to the second, e.g. "2024-03-05 14:07:09"; it
            // is formatted with the invariant culture.
            Params.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            try
            {
                // An unsuccessful call adds nothing to Records.
                if (!Successful) return;
                var jarr = xml.JSONResult["Payments"];
                var ObjPayeeResource = new SSBillPayeeResource();
                for (int n = 0; n < jarr.Count; n++)
                {
                    var jobj = jarr[n];
                    string GUID = SSJSON.GetStringFromJSONObject(jobj, "BillID");
                    string Time = SSJSON.GetStringFromJSONObject(jobj, "Time");
                    string Processed = SSJSON.GetStringFromJSONObject(jobj, "Processed");
                    string PayeeCode = SSJSON.GetStringFromJSONObject(jobj, "PayeeCode");
                    string PayeeName = SSJSON.GetStringFromJSONObject(jobj, "PayeeName");
                    string DealerNumber = SSJSON.GetStringFromJSONObject(jobj, "DealerNumber");
                    string Reference = SSJSON.GetStringFromJSONObject(jobj, "Reference");
                    string Reference1 = SSJSON.GetStringFromJSONObject(jobj, "Reference1");
                    string Reference2 = SSJSON.GetStringFromJSONObject(jobj, "Reference2");
                    // The image comes straight from the payment's own "Image" field, whereas bill
                    // submission looks it up by payee code.
                    string Image = SSJSON.GetStringFromJSONObject(jobj, "Image");
                    string Status = SSJSON.GetStringFromJSONObject(jobj, "Status");
                    decimal Amount = SSJSON.GetDecimalFromJSONObject(jobj, "Amount");
                    string Reason = SSJSON.GetStringFromJSONObject(jobj, "Reason");
                    string Remark = SSJSON.GetStringFromJSONObject(jobj, "Remark");
                    // "BillID" maps to GUID and "Processed" maps to ProcessedTime; both times stay
                    // as the strings received.
                    var Record = new SSBillPaymentHistory { GUID = GUID, Amount = Amount, Image = Image, PayeeCode = PayeeCode, PayeeName = PayeeName, DealerNumber = DealerNumber, Time = Time, ProcessedTime = Processed, Status = Status, Reason = Reason, Reference1 = Reference1, Reference2 = Reference2, Reference = Reference, Remark = Remark };
                    Records.Add(Record);
                }
            }
            catch (Exception Ex)
            {
                // An exception part way through the loop stops parsing. Records already added stay
                // in place, and the stack trace goes to _OnError.
                _OnError(Ex.StackTrace);
            }
        }
    }
}
