/*
 * Loads top-up history from "GetTopupHistoryByCountryTypeEndLess", filtered by operator type and
 * starting from a given time, and appends each entry to Records as an SSTopupHistory. The
 * constructor maps the operator type to a country-type number and formats the time with the
 * invariant culture. The reply handler reads the "Topups" array and copies each entry's fields. It
 * also looks up an image for the operator code through one SSOperatorResource shared by the whole
 * loop.
 */
using System;
using System.Json;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceTopupHistory : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "GetTopupHistoryByCountryTypeEndLess";
            }
        }

        public ObservableCollection<SSTopupHistory> Records = new ObservableCollection<SSTopupHistory>();

        public SSWebServiceTopupHistory(OperatorType operatorType, DateTime DtLast)
        {
            // International maps to 1, Domestic maps to 0, and any other operator type stays at
            // -1.
            int CountryType = -1;
            if (operatorType == OperatorType.International)
            {
                CountryType = 1;
            }
            else if (operatorType == OperatorType.Domestic)
                CountryType = 0;

            NameValueCollection Data = new NameValueCollection();
            // A fixed 24-hour pattern with the invariant culture gives the same text on every
            // device culture; for example, 2:07:09 PM is sent as 14:07:09 after the date.
            Data.Add("LastReceived", DtLast.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            Data.Add("CountryType", CountryType.ToString());

            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful)
                return;

            JsonValue arrTopups = xml.JSONResult["Topups"];
            // One resource object is made per reply and reused for every entry's image lookup.
            SSOperatorResource res = new SSOperatorResource(OperatorType.Unknown);
            for (int i = 0; i < arrTopups.Count; i++)
            {
                JsonValue json = arrTopups[i];
                SSTopupHistory record = new SSTopupHistory();

                string ID = SSJSON.GetStringFromJSONObject(json, "ID", "");
                string DealerNumber = SSJSON.GetStringFromJSONObject(json, "DealerNumber", "");
                // Letters in the number are upper-cased, so "ab12" is stored as "AB12".
                string Number = SSJSON.GetStringFromJSONObject(json, "Number", "").ToUpper();
                string Time = SSJSON.GetStringFromJSONObject(json, "Time", "");
                string OperatorCode = SSJSON.GetStringFromJSONObject(json, "OperatorCode", "");
                string OperatorName = SSJSON.GetStringFromJSONObject(json, "Operator", "");
                string DenomName = SSJSON.GetStringFromJSONObject(json, "DenomName", "");
                string DenomType = SSJSON.GetStringFromJSONObject(json, "DenomType", "");
                string Status = SSJSON.GetStringFromJSONObject(json, "Status", "");
                string TopupInfo = SSJSON.GetStringFromJSONObject(json, "TopupInfo", "");
                decimal Amount = SSJSON.GetDecimalFromJSONObject(json, "Amount", 0);
                bool IsInternational = SSJSON.GetBoolFromJSONObject(json, "IsInternational", false);
                // Only "\n" is removed, so "a\r\nb" becomes "a\rb".
                string ErrorMessage = SSJSON.GetStringFromJSONObject(json, "ErrorMessage", "").Replace("\n", "");
                string Image = res.GetImageByOperator(OperatorCode);

                // The reply's ID field becomes the record's GUID.
                record.GUID = ID;
                record.DealerNumber = DealerNumber;
                record.Number = Number;
                record.DenomName = DenomName;
                record.DenomType = DenomType;
                record.IsInternational = IsInternational;
                record.Amount = Amount;
                record.Image = Image;
                record.Code = OperatorCode;
                record.Name = OperatorName;
                record.Time = Time;
                record.Status = Status;
                record.TopupInfo = TopupInfo;
                record.ErrorMessage = ErrorMessage;

                Records.Add(record);
            }
        }
    }
}
