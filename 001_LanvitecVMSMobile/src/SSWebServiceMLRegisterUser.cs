/*
 * Registers a user from a name, user ID and password, all sent as request parameters. On success
 * it stores the server's UserGUID value in Message.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceMLRegisterUser : SSWebServiceModuleMerchant
	{
		protected override string Function { get { return "RegisterUser"; } }

		public string Message { get; set; }

		public SSWebServiceMLRegisterUser(string StrName, string StrUserID, string StrPassword) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("Name", StrName);
			collParam.Add("UserID", StrUserID);
			collParam.Add("Password", StrPassword);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser json)
		{
			JsonValue jsonData = json.JSONResult;

			if (json.IsSuccess == true)
			{
				// Message therefore carries an identifier rather than readable text; after a
				// failure it stays null.
				Message = SSJSON.GetStringFromJSONObject(jsonData, "UserGUID", "");
			}
		}
	}
}
