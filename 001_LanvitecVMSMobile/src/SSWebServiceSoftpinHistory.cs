/*
 * Fetches softpin purchase history newer than a cutoff, which is sent as LastReceived. On success
 * the handler reads "Softpins" and appends one SSSoftpin per element to SoftpinHistory. Each entry
 * gets the operator's image and name, looked up from its operator code.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSoftpinHistory : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetSoftpinHistoryEndLess"; } }
        public List<SSSoftpin> SoftpinHistory = new List<SSSoftpin>();

        public SSWebServiceSoftpinHistory(DateTime DtLast)
        {
            NameValueCollection Params = new NameValueCollection();
            // Uses the same invariant 24-hour layout as the bill history request, so noon on 1
            // January 2024 becomes "2024-01-01 12:00:00".
            Params.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;
            var jarr = xml.JSONResult["Softpins"];
            var ObjOperatorResource = new SSOperatorResource(OperatorType.Unknown);
            for (int n = 0; n < jarr.Count; n++)
            {
                var jobj = jarr[n];
                string DealerNumber = SSJSON.GetStringFromJSONObject(jobj, "DealerNumber");
                string OperatorCode = SSJSON.GetStringFromJSONObject(jobj, "OperatorCode");
                // The "Denom" field becomes the record's Name. An entry can also carry a second
                // denomination, PIN and serial under the keys ending in "2".
                string Name = SSJSON.GetStringFromJSONObject(jobj, "Denom");
                string Pin = SSJSON.GetStringFromJSONObject(jobj, "PIN");
                string Serial = SSJSON.GetStringFromJSONObject(jobj, "Serial");
                string Name2 = SSJSON.GetStringFromJSONObject(jobj, "Denom2");
                string Pin2 = SSJSON.GetStringFromJSONObject(jobj, "PIN2");
                string Serial2 = SSJSON.GetStringFromJSONObject(jobj, "Serial2");
                decimal Amount = SSJSON.GetDecimalFromJSONObject(jobj, "Amount");
                DateTime Expiry = SSJSON.GetDateTimeFromJSONObject(jobj, "TimeExpiry");
                DateTime OrderDate = SSJSON.GetDateTimeFromJSONObject(jobj, "TimeOrder");
                string ImgOp = ObjOperatorResource.GetImageByOperator(OperatorCode);
                // OperatorName comes from the local operator lookup, not from the reply; the reply
                // supplies only the code.
                string NameOp = ObjOperatorResource.GetNameByOperator(OperatorCode);
                var Softpin = new SSSoftpin { DealerNumber = DealerNumber, OperatorName = NameOp, Pin = Pin, Amount = Amount, Code = OperatorCode, Image = ImgOp, OrderDate = OrderDate, Expiry = Expiry, Serial = Serial, Name = Name, Name2 = Name2, Pin2 = Pin2, Serial2 = Serial2 };
                SoftpinHistory.Add(Softpin);
            }
        }
    }
}
