using System.Collections.Specialized;
using System.Globalization;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Transfers an amount to a downline dealer. Amount uses the invariant culture's decimal
    /// separator.
    /// </summary>
    public class SSWebServiceSubmitDealerTransfer : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SubmitTransfer"; } }

        public SSWebServiceSubmitDealerTransfer(string DealerGUID, decimal Amount)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("DealerID", DealerGUID);
            Params.Add("Amount", Amount.ToString(CultureInfo.InvariantCulture));

            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }
    }
}
