/*
 * Looks up the state of one top-up by its ID with "GetTopupStatus" and maps each entry of the
 * reply's "Topups" array into an SSTopupHistory in Records. The mapping matches the history
 * loader, except that the record's GUID is not set and the number keeps its original case. Nothing
 * is read when Successful is false.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceTopupStatus : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "GetTopupStatus";
            }
        }

        /// <summary>
        /// A plain list that each reply appends to; it is not cleared here.
        /// </summary>
        public List<SSTopupHistory> Records = new List<SSTopupHistory>();

        public SSWebServiceTopupStatus(string StrTopupID)
        {

            NameValueCollection Data = new NameValueCollection();
            Data.Add("TopupID", StrTopupID);

            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful)
                return;

            JsonValue arrTopups = xml.JSONResult["Topups"];
            // One resource object serves the image lookup for every entry.
            SSOperatorResource res = new SSOperatorResource(OperatorType.Unknown);
            // An empty "Topups" array leaves Records unchanged, and a missing "Topups" key makes
            // the indexer above throw.
            for (int i = 0; i < arrTopups.Count; i++)
            {
                JsonValue json = arrTopups[i];
                SSTopupHistory record = new SSTopupHistory();

                string DealerNumber = SSJSON.GetStringFromJSONObject(json, "DealerNumber", "");
                string Number = SSJSON.GetStringFromJSONObject(json, "Number", "");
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
