/*
 * Requests a QR code and, on success, stores its code, time, reference, description and limit.
 * Successful and Status come straight from the parsed reply. Each field is read as text with "-"
 * as the fallback, then converted where needed.
 */
using System;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitGetQRCode : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SubmitGetQRCode"; } }

        public DateTime QRCodeDateTime = DateTime.MinValue;
        public string QRCode = "";
        public string Reference = "";
        public string Description = "";
        public decimal Limit = 0;

        public SSWebServiceSubmitGetQRCode()
        {
            NameValueCollection Params = new NameValueCollection();
            Init(Params);
        }

        /// <summary>
        /// Resets only the code, time and reference; Description and Limit keep their earlier
        /// values.
        /// </summary>
        protected override void ClearData()
        {
            QRCodeDateTime = DateTime.MinValue;
            QRCode = "";
            Reference = "";
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            var jobj = xml.JSONResult;
            Successful = xml.IsSuccess;
            Status = xml.Description;
            if (Successful)
            {
                string Description = SSJSON.GetStringFromJSONObject(jobj, "QR_DESCRIPTION", "-");
                string DateTime = SSJSON.GetStringFromJSONObject(jobj, "QR_DATETIME", "-");
                string Ref = SSJSON.GetStringFromJSONObject(jobj, "QR_REFERENCE", "-");
                string Code = SSJSON.GetStringFromJSONObject(jobj, "QR_CODE", "-");
                string Limit = SSJSON.GetStringFromJSONObject(jobj, "QR_LIMIT", "-");
                this.QRCode = Code;
                // The time is parsed with the current culture, while the limit below uses the
                // invariant one, so "500.00" gives 500.00 whatever the device's settings.
                this.QRCodeDateTime = Convert.ToDateTime(DateTime);
                this.Reference = Ref;
                this.Description = Description;
                this.Limit = Convert.ToDecimal(Limit, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
