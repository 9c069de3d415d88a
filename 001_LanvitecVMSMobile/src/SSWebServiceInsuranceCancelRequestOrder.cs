/*
 * Asks the insurance service to cancel one request order, sending its ID with an empty reason.
 */
using System;
using System.Collections.Specialized;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceInsuranceCancelRequestOrder : SSWebServiceModuleInsurance
    {
        override protected String Function
        {
            get { return "CancelRequestOrder"; }
        }

        public SSWebServiceInsuranceCancelRequestOrder(string StrRequestOrderID)
        {
            NameValueCollection ws_data = new NameValueCollection();
            ws_data.Add("RequestOrderID", StrRequestOrderID);
            ws_data.Add("Reason", "");

            Init(ws_data);
        }

        /// <summary>
        /// Reads nothing from the reply, so callers go by Successful and Status, which the base
        /// class sets before this runs.
        /// </summary>
        override protected void Web_OnCompleted(SSXMLParser xml)
        {
        }
    }
}
