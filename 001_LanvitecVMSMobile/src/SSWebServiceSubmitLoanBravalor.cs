/*
 * Sends a name and mobile number to the server's "SubmitLoanBravalor" function and, on success,
 * keeps the order ID that comes back. The constructor packs both strings into a
 * NameValueCollection and passes it to the base class's Init, which leads to Web_OnCompleted with
 * the parsed reply. Successful and Status are copied straight from the reply, and OrderID falls
 * back to "-" when the reply lacks that key.
 */
using System.Json;
using System.Collections.Specialized;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitLoanBravalor : SSWebServiceModuleDealer
    {
        protected override string Function
        {
            get
            {
                return "SubmitLoanBravalor";
            }
        }
        /// <summary>
        /// Stays empty until a successful reply fills it, and ClearData resets it to empty.
        /// </summary>
        public string OrderID = "";

        public SSWebServiceSubmitLoanBravalor(string StrName, string StrMobile)
        {
            NameValueCollection Data = new NameValueCollection();

            Data.Add("Name", StrName);
            Data.Add("MobileNumber", StrMobile);

            Init(Data);
        }

        protected override void ClearData()
        {
            OrderID = "";
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            JsonValue json = xml.JSONResult;
            // Successful is set from the reply here, before it decides below whether the order ID
            // is read at all.
            Successful = xml.IsSuccess;
            Status = xml.Description;

            if (Successful)
            {
                OrderID = SSJSON.GetStringFromJSONObject(json, "OrderID", "-");
            }
        }

        private string ConvertObject(SSObjectLoanOrder order)
        {
            SSObjectAPILoanOrder apiOrder = new SSObjectAPILoanOrder();

            for (int i = 0; i < order.MediaList.Count; i++)
            {
                var OrderMedia = order.MediaList[i];

                SSObjectAPILoanOrderMedia apiMedia = new SSObjectAPILoanOrderMedia();
                apiMedia.Title = OrderMedia.Title;
                apiMedia.MediaType = OrderMedia.MediaType;

                for (int j = 0; j < OrderMedia.MediaContents.Count; j++)
                {
                    var source = SSImageHelper.GetStreamByMedia(OrderMedia.MediaContents[j]);
                    apiMedia.ImageList.Add(source);
                }

                apiOrder.Medias.Add(apiMedia);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(apiOrder);
        }

    }
}
