using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Transfers an amount to a downline dealer. Amount uses the current culture's decimal
    /// separator.
    /// </summary>
    public class SSWebServiceSubmitDealerTransfer : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SubmitTransfer"; } }

        public SSWebServiceSubmitDealerTransfer(string DealerGUID, decimal Amount)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("DealerID", DealerGUID);
            Params.Add("Amount", Amount.ToString());

            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

        }
    }
}
