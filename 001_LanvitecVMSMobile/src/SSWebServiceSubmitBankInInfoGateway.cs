/*
 * Submits a bank-in through the payment gateway and keeps the server's answer in Response. The
 * constructor sends bank, amount, email and remark. The handler reads the "BankInInfo" object and
 * replaces Response with its ID, reference and remark.
 */
using System;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    //For payment gateway
    public class SSWebServiceSubmitBankInInfoGateway : SSWebServiceModuleDealer
    {

        protected override string Function { get { return "SubmitBankInInfoGateway"; } }

        /// <summary>
        /// Starts as an empty SSBankInResponse and is replaced only when a successful reply
        /// contains "BankInInfo".
        /// </summary>
        public SSBankInResponse Response = new SSBankInResponse();

        //Retrieving the variables and send over to VMSWS
        public SSWebServiceSubmitBankInInfoGateway(string Bank, decimal Amount, string Email, string Remark)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Bank", Bank);
            // The invariant culture fixes the decimal separator as a dot, so 100.5 is sent as
            // "100.5".
            Params.Add("Amount", Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Params.Add("Email", Email);
            Params.Add("Remark", Remark);
            Init(Params);
        }

        //Retrieve the variables from VMSWS into the class file.
        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            if (!Successful) return;
            var jobj = SSJSON.GetJsonValueFromJSONObject(xml.JSONResult, "BankInInfo");
            // Any exception while reading is swallowed, and Response stays as it was.
            try
            {
                if (jobj != null)
                {
                    var BankInID = SSJSON.GetStringFromJSONObject(jobj, "BankInID");
                    var Reference = SSJSON.GetStringFromJSONObject(jobj, "Reference");
                    var Remark = SSJSON.GetStringFromJSONObject(jobj, "Remark");

                    Response = new SSBankInResponse { BankInID = BankInID, Reference = Reference, Remark = Remark };
                }

            }
            catch (Exception) { }
        }
    }
}
