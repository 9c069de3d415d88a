/*
 * Buys a number of softpins of one denomination with the "PurchaseSoftpinWithPIN" function and
 * turns the reply into SSSoftpin records. The constructor keeps the denomination, sends its code,
 * the count and the PIN passed through EncryptedPIN, then calls Init. When Successful is true,
 * Web_OnCompleted reads the "Softpins" array and builds one record per entry. It takes the
 * operator code, names and image from the kept denomination, and the dealer number, PIN, serial,
 * dates and second-denomination fields from the entry.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitSoftpin : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "PurchaseSoftpinWithPIN";
            }
        }
        public List<SSSoftpin> ListSoftpin = new List<SSSoftpin>();

        /// <summary>
        /// Kept from the constructor so the reply handler can stamp each record with this
        /// denomination's operator code, names and image.
        /// </summary>
        private SSOperatorDenom m_Denom;

        public SSWebServiceSubmitSoftpin(SSOperatorDenom denom, int Count, string StrPIN = "")
        {
            m_Denom = denom;
            NameValueCollection Data = new NameValueCollection();
            Data.Add("Code", denom.Code);
            Data.Add("Count", Count.ToString());
            Data.Add("PIN", EncryptedPIN(StrPIN));

            Init(Data);
        }

        protected override void ClearData()
        {
            
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            JsonValue json = xml.JSONResult;

            if (Successful)
            {
                JsonValue RecordList = json["Softpins"];
                for (int i = 0; i < RecordList.Count; i++)
                {
                    JsonValue jsonSoftpin = RecordList[i];
                    SSSoftpin Record = new SSSoftpin();
                    Record.Code = m_Denom.OperatorCode;
                    Record.Name = m_Denom.Name;
                    Record.OperatorName = m_Denom.OperatorName;
                    Record.Image = m_Denom.Image;
                    Record.DealerNumber = SSJSON.GetStringFromJSONObject(jsonSoftpin, "DealerNumber", "");
                    Record.Pin = SSJSON.GetStringFromJSONObject(jsonSoftpin, "TopupCode", "");
                    Record.Serial = SSJSON.GetStringFromJSONObject(jsonSoftpin, "TopupSerial", "");
                    // Convert.ToDateTime parses with the current culture, so how these date
                    // strings are read depends on the device's culture settings.
                    Record.OrderDate = Convert.ToDateTime(SSJSON.GetStringFromJSONObject(jsonSoftpin, "OrderDate", ""));
                    Record.Expiry = Convert.ToDateTime(SSJSON.GetStringFromJSONObject(jsonSoftpin, "TopupExpiry", ""));
                    Record.Name2 = SSJSON.GetStringFromJSONObject(jsonSoftpin, "DenomName2", "");
                    Record.Pin2 = SSJSON.GetStringFromJSONObject(jsonSoftpin, "TopupCode2", "");
                    Record.Serial2 = SSJSON.GetStringFromJSONObject(jsonSoftpin, "TopupSerial2", "");

                    ListSoftpin.Add(Record);
                }
            }
        }
    }
}
