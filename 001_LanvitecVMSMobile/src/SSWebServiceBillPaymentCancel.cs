/*
 * Asks the server to cancel a bill payment by sending the given ID as BillID. The reply handler
 * reads nothing, so this class exposes no result of its own.
 */
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
	public class SSWebServiceBillPaymentCancel : SSWebServiceModuleDealer
	{
		protected override string Function { get { return "CancelBillPayment"; } }

		string m_StrID = "";
		public SSWebServiceBillPaymentCancel(string StrID) :
			base()
		{
			m_StrID = StrID;
			NameValueCollection collParam = new NameValueCollection();
			collParam.Add("BillID", m_StrID);

			Init(collParam);
		}

		protected override void Web_OnCompleted(SSXMLParser xml)
		{
		}
	}
}
