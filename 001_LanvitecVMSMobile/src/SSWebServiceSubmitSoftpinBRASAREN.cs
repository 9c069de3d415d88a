/*
 * Buys softpins of one denomination with the "PurchaseSoftpinCovid" function, sending the
 * denomination's code and value rather than a count or PIN. It maps the reply into SSSoftpin
 * records the same way as the count-based purchase. Unlike that one, it turns a successful reply
 * with an empty "Softpins" array into a failure with a fixed message for support.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitSoftpinBRASAREN : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "PurchaseSoftpinCovid";
            }
        }
        public List<SSSoftpin> ListSoftpin = new List<SSSoftpin>();

        /// <summary>
        /// Kept from the constructor so each record can be stamped with this denomination's
        /// operator code, names and image.
        /// </summary>
        private SSOperatorDenom m_Denom;

        public SSWebServiceSubmitSoftpinBRASAREN(SSOperatorDenom denom)
        {
            m_Denom = denom;

            NameValueCollection Data = new NameValueCollection();
            Data.Add("Code", denom.Code);
            Data.Add("Value", denom.Value);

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
                // A success with no softpins is treated as a failure. Successful is cleared,
                // Status gets a message for the user, and ListSoftpin stays empty because the loop
                // is skipped.
                if(RecordList.Count == 0)
                {
                    Successful = false;
                    Status = "Error! Please contact our customer support.";
                    return;
                }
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
                    // Convert.ToDateTime parses with the current culture, so how these dates are
                    // read depends on the device's culture settings.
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
