/*
 * Submits a top-up for a number with the "SubmitTopupWithPIN" function and keeps the top-up ID the
 * server returns. The constructor sends the number, operator code, amount, trimmed extra reference
 * and the PIN passed through EncryptedPIN, then calls Init. Successful and Status are taken from
 * the reply, and TopupID falls back to "-" when the reply omits it.
 */
using System;
using System.Json;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitTopup : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "SubmitTopupWithPIN";
            }
        }
        public string TopupID = "";

        /// <summary>
        /// Amount uses the invariant culture's ToString, and ExtraReference is trimmed, so it must not
        /// be null.
        /// </summary>
        public SSWebServiceSubmitTopup(string Number, string Code, decimal Amount, string ExtraReference, string PIN)
        {
            NameValueCollection Data = new NameValueCollection();

            Data.Add("Number", Number);
            Data.Add("Code", Code);
            // For example, 10.5m is sent as "10.5" even on a device whose culture writes "10,5".
            Data.Add("Amount", Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Data.Add("ExtraReference", ExtraReference.Trim());
            Data.Add("PIN", EncryptedPIN(PIN));

            Init(Data);
        }

        protected override void ClearData()
        {
            TopupID = "";
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            JsonValue json = xml.JSONResult;
            Successful = xml.IsSuccess;
            Status = xml.Description;

            if (Successful)
            {
                TopupID = SSJSON.GetStringFromJSONObject(json, "TopupID", "-");
            }
        }

    }
}
