/*
 * Confirms a third-party quotation by its ID and, on success, copies the returned cover-note ID,
 * code and amount into CoverNote. These are the same three fields the create request reads.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceInsuranceSet3rdPartyConfirmQuotation : SSWebServiceModuleInsurance
	{
		protected override string Function { get { return "Set3rtPartyConfirmQuotation"; } }

		public SSInsurance3rdPartyCoverNote CoverNote = new SSInsurance3rdPartyCoverNote();
		public SSWebServiceInsuranceSet3rdPartyConfirmQuotation(string StrQuotationID) : base()
		{
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("QuotationID", StrQuotationID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
			JsonValue json = xml.JSONResult;
			if (xml.IsSuccess == true)
			{
				CoverNote.CoverNoteID = SSJSON.GetStringFromJSONObject(json, "CoverNoteID", "");
				CoverNote.CoverNoteCode = SSJSON.GetStringFromJSONObject(json, "CoverNoteCode", "");
				// Amount is a decimal with a fallback of 0, while the ID and code fall back to
				// empty strings.
				CoverNote.Amount = SSJSON.GetDecimalFromJSONObject(json, "Amount", 0);
			}
		}
	}
}
