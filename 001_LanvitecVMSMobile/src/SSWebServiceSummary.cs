/*
 * Fetches the dealer's summary from "GetDealerSummary" with no parameters and fills the name,
 * balance, dealer numbers and announcements from the reply's "Summary" object. It also writes the
 * HasPIN flag into SSGlobal, so loading the summary changes app-wide state. Nothing is read when
 * Successful is false or when the "Summary" object is missing.
 */
using System;
using System.Json;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSummary : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "GetDealerSummary";
            }
        }

        public string Name = "";
        public decimal Balance = 0;
        /// <summary>
        /// Filled by appending, so items from an earlier reply on the same object are not removed
        /// here.
        /// </summary>
        public ObservableCollection<string> Numbers = new ObservableCollection<string>();
        public ObservableCollection<SSAnnouncement> Announcements = new ObservableCollection<SSAnnouncement>();

        public SSWebServiceSummary()
        {
            NameValueCollection Data = new NameValueCollection();
            Init(Data);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful)
                return;

            JsonValue json = SSJSON.GetJsonValueFromJSONObject(xml.JSONResult, "Summary");
            try
            {
                if (json != null)
                {
                    Name = SSJSON.GetStringFromJSONObject(json, "Name", "");
                    Balance = SSJSON.GetDecimalFromJSONObject(json, "Balance", 0);
                    // Stored in shared global state rather than in a field of this object.
                    SSGlobal.HasPIN = SSJSON.GetBoolFromJSONObject(json, "HasPIN", false);

                    // A missing "Numbers" or "Announcements" key throws inside the try, and any
                    // values set before that point keep what they were given.
                    JsonValue DealerNumberList = json["Numbers"];
                    for (int i = 0; i < DealerNumberList.Count; i++)
                    {
                        // Each entry is cast straight to string, so a non-string entry throws and
                        // the catch below ends the load partway through.
                        Numbers.Add((string)DealerNumberList[i]);
                    }

                    JsonValue AnnouncementList = json["Announcements"];
                    for (int i = 0; i < AnnouncementList.Count; i++)
                    {
                        JsonValue record = AnnouncementList[i];

                        SSAnnouncement announcement = new SSAnnouncement();

                        announcement.ID = SSJSON.GetStringFromJSONObject(record, "ID", "");
                        announcement.Image = SSJSON.GetStringFromJSONObject(record, "Image", "");
                        announcement.Message = SSJSON.GetStringFromJSONObject(record, "Message", "");
                        announcement.URL = SSJSON.GetStringFromJSONObject(record, "URL", "");

                        Announcements.Add(announcement);
                    }
                }
            }
            catch(Exception e1)
            {
                //---- dont do anything
            }

        }

    }
}
