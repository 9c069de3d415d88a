/*
 * Sends the keyword as the only parameter. When Successful is true, it turns each element of the
 * reply's "Dealers" array into an SSDealer in DealerList, in the order received.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    // This class lists the downline dealers matching a keyword.

    public class SSWebServiceGetDealers : SSWebServiceModuleDealer
    {
        


        protected override string Function { get { return "GetDownlineDealer"; } }
        public List<SSDealer> DealerList = new List<SSDealer>(); //Class to store data in a list

        public SSWebServiceGetDealers(string StrKeyword)
        {
            NameValueCollection Params = new NameValueCollection();
            // The keyword goes out as given; an empty string is not filtered out here.
            Params.Add("Keyword", StrKeyword);
            Init(Params);          
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;
            var jarr = xml.JSONResult["Dealers"]; // Get the result in Dealers from xml.
            for (int n = 0; n < jarr.Count; n++)
            {
                var jobj = jarr[n];
                string Code = SSJSON.GetStringFromJSONObject(jobj, "DealerID");
                string Name = SSJSON.GetStringFromJSONObject(jobj, "Name");
                string Number = SSJSON.GetStringFromJSONObject(jobj, "Number");
                DateTime JoiningDate = SSJSON.GetDateTimeFromJSONObject(jobj, "JoinDate");
                decimal Balance = SSJSON.GetDecimalFromJSONObject(jobj, "Balance");
                // JoiningDate is formatted with the current culture, so 5 March 2024 becomes
                // "2024-Mar-05" under an English culture, and other cultures give their own month
                // abbreviation.
                var Record = new SSDealer { Code = Code, Name = Name, Number = Number, Balance = Balance, JoiningDate = JoiningDate.ToString("yyyy-MMM-dd") };
                DealerList.Add(Record);
            }
        }
    }
}
