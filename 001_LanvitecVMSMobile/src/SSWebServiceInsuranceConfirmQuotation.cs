/*
 * Confirms an insurance quotation with the buyer's name, contact and addresses, and keeps the
 * order code that the service returns.
 */
using System;
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceInsuranceConfirmQuotation : SSWebServiceModuleInsurance
    {
        override protected String Function
        {
            get { return "ConfirmQuotationEx"; }
        }

        /// <summary>
        /// Filled in by Web_OnCompleted, so read it only after OnCompleted fires with Successful
        /// true.
        /// </summary>
        public SSInsuranceConfirmQuotationResponse Confirmation = new SSInsuranceConfirmQuotationResponse();

        public SSWebServiceInsuranceConfirmQuotation(String StrQuotationID, String StrName, String StrContact, String StrAddressPolicy, String StrAddressRoadtax, Boolean IsWithRoadTax)
        {
            NameValueCollection ws_data = new NameValueCollection();
            ws_data.Add("QuotationID", StrQuotationID);
            ws_data.Add("Name", StrName);
            ws_data.Add("Contact", StrContact);
            ws_data.Add("AddressPolicy", StrAddressPolicy);
            ws_data.Add("AddressRoadtax", StrAddressRoadtax); 
            // The flag travels as text: true becomes "1" and false becomes "0".
            ws_data.Add("WithRoadTax", (IsWithRoadTax ? "1" : "0"));

            Init(ws_data);
        }

        override protected void Web_OnCompleted(SSXMLParser xml)
        {
            JsonValue s = xml.JSONResult;

            // On failure OrderCode is not touched, so it keeps any earlier value.
            if (xml.IsSuccess)
            {
                Confirmation.OrderCode = SSJSON.GetStringFromJSONObject(s, "OrderCode", "");
            }
        }
    }
}
