/*
 * Loads the dealer's percentage rates and keeps them in Records. With no request parameters sent,
 * the handler walks the "Percentages" array and builds one SSDealerPercentage per element, with an
 * image chosen by the entry's operator code.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceDealerPercentage : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "GetDealerPercentage"; } }
        public List<SSDealerPercentage> Records = new List<SSDealerPercentage>();

        public SSWebServiceDealerPercentage()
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
                string Code = SSJSON.GetStringFromJSONObject(jobj, "OperatorCode");
                string OperatorName = SSJSON.GetStringFromJSONObject(jobj, "OperatorName");
                string Name = SSJSON.GetStringFromJSONObject(jobj, "Name");
                string ProductType = SSJSON.GetStringFromJSONObject(jobj, "ProductType");
                string RateType = SSJSON.GetStringFromJSONObject(jobj, "RateType");
                // Rate is parsed as a decimal, while RateType stays as the server's text.
                decimal Rate = SSJSON.GetDecimalFromJSONObject(jobj, "Rate");
                // Images are resolved in two steps. The operator lookup is tried first, and only
                // when it yields an empty string is the same code looked up as a bill payee: a
                // code for which GetImageByOperator returns "" takes whatever GetImageByPayee
                // returns.
                string ImgOp = ObjOperatorResource.GetImageByOperator(Code);
                if (ImgOp.Length == 0) { ImgOp = ObjPayeeResource.GetImageByPayee(Code); }
                var Record = new SSDealerPercentage { Name = Name, OperatorName = OperatorName, Code = Code, ProductType = ProductType, Image = ImgOp, Rate = Rate, RateType = RateType };
                Records.Add(Record);
            }
        }
    }
}
