/*
 * Retrieves the dealer's gateway processing fee entries and stores each one as an
 * SSDealerPercentage in Records. The constructor sends no parameters, and the handler reads the
 * "Percentages" array only when Successful is true.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceDealerGatewayProcessingFee : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetDealerGatewayProcessingFee"; } }
        public List<SSDealerPercentage> Records = new List<SSDealerPercentage>();

        public SSWebServiceDealerGatewayProcessingFee()
        {
            NameValueCollection Params = new NameValueCollection();
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;
            var jarr = xml.JSONResult["Percentages"];
            var ObjOperatorResource = new SSOperatorResource(OperatorType.Unknown);
            var ObjPayeeResource = new SSBillPayeeResource();
            for (int n = 0; n < jarr.Count; n++)
            {
                var jobj = jarr[n];
                string Name = SSJSON.GetStringFromJSONObject(jobj, "Name");
                // The "Rate" field is read as text and stored in RateType; Name and RateType are
                // the only properties set on each record here.
                string Rate = SSJSON.GetStringFromJSONObject(jobj, "Rate");
                var Record = new SSDealerPercentage { Name = Name, RateType = Rate };
                Records.Add(Record);
            }
        }
    }
}
