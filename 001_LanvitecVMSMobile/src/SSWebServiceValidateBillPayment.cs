using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Asks the payee whether the account exists before the bill is paid; on success AccountName
    /// holds the name the payee knows the account by.
    /// </summary>
    public class SSWebServiceValidateBillPayment : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "ValidateBillPayment"; } }

        public string AccountName = "";

        public SSWebServiceValidateBillPayment(string Payee, string Reference1, string Reference2, string Mobile, decimal Amount, string Remark)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Payee", Payee);
            Params.Add("Reference1", Reference1);
            Params.Add("Reference2", Reference2);
            Params.Add("Mobile", Mobile);
            Params.Add("Amount", Amount.ToString("#####.00", System.Globalization.CultureInfo.InvariantCulture));
            Params.Add("Remark", Remark);
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;

            AccountName = SSJSON.GetStringFromJSONObject(xml.JSONResult, "AccountName", "");
        }
    }
}
