/*
 * Polls the status of a QR payment by its reference. From a successful reply it copies the status,
 * payment reference, time, amount and message into public fields. Successful and Status are set
 * from the reply itself.
 */
using System;
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitGetQRStatus : SSWebServiceModuleDealer
    {

        protected override string Function { get { return "GetQRStatus"; } }

        /// <summary>
        /// Holds "-" until a successful reply sets it; text fields missing from the reply also
        /// become "-".
        /// </summary>
        public string QRStatus = "-";
        public string PaymentReference = "";
        public DateTime PaymentDateTime = DateTime.MinValue;
        public string VendorMessage = "";
        public decimal Amount = 0;

        public SSWebServiceSubmitGetQRStatus(string Reference)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Reference", Reference);
            Init(Params);
        }

        /// <summary>
        /// Overridden to do nothing, so no field is reset by it.
        /// </summary>
        protected override void ClearData()
        {
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {

            var jobj = xml.JSONResult;
            Successful = xml.IsSuccess;
            Status = xml.Description;
            // On failure every field keeps its previous value.
            if (Successful)
            {
                string QR_STATUS = SSJSON.GetStringFromJSONObject(jobj, "QR_STATUS", "-");
                DateTime QR_STATUS_DATETIME = SSJSON.GetDateTimeFromJSONObject(jobj, "QR_STATUS_DATETIME");
                decimal QR_AMOUNT = SSJSON.GetDecimalFromJSONObject(jobj, "QR_AMOUNT");
                string QR_PAYMENT_REFERENCE = SSJSON.GetStringFromJSONObject(jobj, "QR_PAYMENT_REFERENCE", "-");
                string QR_MESSAGE = SSJSON.GetStringFromJSONObject(jobj, "QR_MESSAGE", "-");

                this.QRStatus = QR_STATUS;
                this.PaymentReference = QR_PAYMENT_REFERENCE;
                this.PaymentDateTime = QR_STATUS_DATETIME;
                this.Amount = QR_AMOUNT;
                this.VendorMessage = QR_MESSAGE;
            }
        }
    }
}
