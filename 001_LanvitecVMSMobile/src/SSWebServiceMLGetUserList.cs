/*
 * Retrieves all users with no request parameters and appends one SSUser to Records for each
 * element of the Users array, holding its Name and UserID.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceMLGetUserList : SSWebServiceModuleMerchant
	{
		protected override string Function { get { return "RetrieveAllUser"; } }

		public List<SSUser> Records = new List<SSUser>();

		public SSWebServiceMLGetUserList() : base()
		{
			NameValueCollection collParam = new NameValueCollection();

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser json)
		{
			JsonValue jsonData = json.JSONResult;

			if (json.IsSuccess == false)
			{
				return;
			}

			JsonValue jsonUsers = SSJSON.GetJsonValueFromJSONObject(jsonData, "Users");
			// A failed call or a reply without Users returns early, so Records stays empty and the
			// loop never sees a null value.
			if (jsonUsers == null)
			{
				return;
			}
			for (int i = 0; i < jsonUsers.Count; i++)
			{
				JsonValue jsonUser = jsonUsers[i];

				string StrName = SSJSON.GetStringFromJSONObject(jsonUser, "Name", "");
				string StrUserID = SSJSON.GetStringFromJSONObject(jsonUser, "UserID", "");

				SSUser record = new SSUser();
				record.Name = StrName;
				record.UserID = StrUserID;

				Records.Add(record);
			}
		}
	}
}
