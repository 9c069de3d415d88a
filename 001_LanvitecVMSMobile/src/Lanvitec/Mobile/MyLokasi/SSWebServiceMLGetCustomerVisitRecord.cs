/*
 * Requests visit records for a date range from the merchant web service and turns each entry of
 * the reply's Visits array into an SSObjectVisitRecord added to Records. The constructor formats
 * both dates with SSFormat.FORMAT_DATE and passes them to Init, and Web_OnCompleted reads the
 * parsed reply.
 */
using System;
using System.Collections.Specialized;
using Lanvitec.Mobile;
using Lanvitec.VMS.Mobile;
using System.Json;
using System.Collections.Generic;

namespace Lanvitec.Mobile.MyLokasi
{
    public class SSWebServiceMLGetCustomerVisitRecord : SSWebServiceModuleMerchant
    {
        protected override string Function
        {
            get { return "GetCustomerVisitRecord"; }

        }


        /// <summary>
        /// Only ever appended to in this class, in reply order; it stays empty when the reply has
        /// no Visits value.
        /// </summary>
        public List<SSObjectVisitRecord> Records = new List<SSObjectVisitRecord>();

        public SSWebServiceMLGetCustomerVisitRecord(DateTime DtStart, DateTime DtEnd)
        {
            NameValueCollection Param = new NameValueCollection();
            Param.Add("DateFrom", DtStart.ToString(SSFormat.FORMAT_DATE));
            Param.Add("DateTo", DtEnd.ToString(SSFormat.FORMAT_DATE));
            Init(Param);
        }

        protected override void Web_OnCompleted(SSXMLParser json)
        {

            JsonValue visits = SSJSON.GetJsonValueFromJSONObject(json.JSONResult, "Visits");
            // A reply without Visits yields no records and leaves Records unchanged.
            if (visits == null) {
                return;
            }

            for (int i = 0; i < visits.Count; i++) {
                JsonValue value = visits[i];
                DateTime Time = SSJSON.GetDateTimeFromJSONObject(value, "Time");
                string Name = SSJSON.GetStringFromJSONObject(value, "Name", "");
                string Contact = SSJSON.GetStringFromJSONObject(value, "Contact", "");
                string IC = SSJSON.GetStringFromJSONObject(value, "IC", "");
                // A missing temperature defaults to 0, so absent and zero both display as "-"; any
                // other value keeps one decimal place, for example 37 becomes "37.0".
                decimal Temperature = SSJSON.GetDecimalFromJSONObject(value, "Temperature", 0);

                SSObjectVisitRecord Record = new SSObjectVisitRecord()
                {
                    Time = Time,
                    Name = Name,
                    Contact = Contact,
                    IC = IC,
                    Temperature = (Temperature == 0) ? "-" : Temperature.ToString("0.0")
                };

                Records.Add(Record);
            }
        }
    }
}
