/*
 * Submits the details of a bank deposit: bank, amount, bank reference and remark. The response
 * handler is empty, so nothing is read from the reply.
 */
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitBankInInfo : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SubmitBankInInfo"; } }

        public SSWebServiceSubmitBankInInfo(string Bank, decimal Amount, string Reference, string Remark)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Bank", Bank);
            // The amount uses the invariant culture, so the decimal separator is always a dot.
            Params.Add("Amount", Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The caller's Reference is sent under the name "BankReference".
            Params.Add("BankReference", Reference);
            Params.Add("Remark", Remark);
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }
    }
}
