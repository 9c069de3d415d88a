/*
 * Sends a customer's name, contact, IC number and base64 IC image to the RegisterCustomerInfo
 * function and keeps the CustomerGUID from the reply.
 */
using System.Collections.Specialized;
using Lanvitec.Mobile;
using Lanvitec.VMS.Mobile;
using System.Json;

namespace Lanvitec.Mobile.MyLokasi
{
    public class SSWebServiceMLRegisterCustomerInfo : SSWebServiceModuleMerchant
    {
        protected override string Function
        {
            get { return "RegisterCustomerInfo"; }

        }


        /// <summary>
        /// Stays empty unless the reply reports success, and also when a successful reply lacks the
        /// key.
        /// </summary>
        public string CustomerGUID { get; set; }= "";
        public SSWebServiceMLRegisterCustomerInfo(SSObjectMLRegistration ObjRegistration)
        {
            NameValueCollection Param = new NameValueCollection();
            Param.Add("Name", ObjRegistration.Name);
            Param.Add("Contact", ObjRegistration.Contact);
            // The service expects the key ICNumber for the object's IC value.
            Param.Add("ICNumber", ObjRegistration.IC);
            Param.Add("ImageBase64", ObjRegistration.ImageICBase64);
            Init(Param);
        }
        protected override void Web_OnCompleted(SSXMLParser json)
        {
            JsonValue jsonresult = json.JSONResult;
            if (json.IsSuccess) {
                CustomerGUID = SSJSON.GetStringFromJSONObject(jsonresult, "CustomerGUID", "");
            }
        }
    }
}
