/*
 * Fetches the cover note for one order ID. It replaces Record with an SSInsuranceCoverNote that
 * Newtonsoft deserializes from the text of the reply's CoverNote node. On failure Record stays the
 * initial empty instance.
 */
using System.Collections.Specialized;
using System.Json;
using Newtonsoft.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceGetCoverNote : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "GetInsuranceCoverNote"; } }

		public SSInsuranceCoverNote Record = new SSInsuranceCoverNote();
		public SSWebServiceInsuranceGetCoverNote(string StrOrderID) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("OrderID", StrOrderID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				JsonValue jsonCoverNote = SSJSON.GetJsonValueFromJSONObject(json, "CoverNote");

				Record = JsonConvert.DeserializeObject<SSInsuranceCoverNote>(jsonCoverNote.ToString());
			}
		}
	}
}
