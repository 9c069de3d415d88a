/*
 * Fetches the dealer's notifications. When Successful is true, it appends one SSNotification per
 * element of the "Notifications" array to Records, keeping the server's order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceNotificationList : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetNotification"; } }
        public List<SSNotification> Records = new List<SSNotification>();

        public SSWebServiceNotificationList()
        {
            NameValueCollection Params = new NameValueCollection();
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;
            var jarr = xml.JSONResult["Notifications"];
            for (int n = 0; n < jarr.Count; n++)
            {
                var jobj = jarr[n];
                // Unlike the bill history times, this time is held as a DateTime rather than as
                // the raw string.
                DateTime Time = SSJSON.GetDateTimeFromJSONObject(jobj, "Time");
                string Message = SSJSON.GetStringFromJSONObject(jobj, "Message");
                var Record = new SSNotification { Time = Time, Message = Message };
                Records.Add(Record);
            }
        }
    }
}
