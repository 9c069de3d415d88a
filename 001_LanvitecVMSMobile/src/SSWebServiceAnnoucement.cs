/*
 * Fetches announcements with no request parameters and keeps only the first one's time and message
 * in two public string fields.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceAnnoucement : SSWebServiceModuleMaster
	{
		protected override string Function {  get { return "GetAnnouncement"; } }

		public string Date = "";
		public string Announcement = "";
		public SSWebServiceAnnoucement() : base()
		{
			NameValueCollection collParam = new NameValueCollection();

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				JsonValue jsonAnnounces = json["Announcements"];
				// The break after one pass means only element 0 is read; an empty array leaves
				// Date and Announcement as empty strings.
				for(int i=0;i< jsonAnnounces.Count;i++)
				{
					JsonValue jsonAnnounce = jsonAnnounces[i];
					Date = SSJSON.GetStringFromJSONObject(jsonAnnounce, "Time", "");
					Announcement = SSJSON.GetStringFromJSONObject(jsonAnnounce, "Message", "");
					break;
				}
			}
		}
	}
}
