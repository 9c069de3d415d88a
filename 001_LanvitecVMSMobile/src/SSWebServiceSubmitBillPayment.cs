/*
 * Submits a bill payment and, on success, keeps the created payment as an SSBillPaymentHistory in
 * m_Record. The constructor sends the payee, two references, mobile, amount and remark, and
 * ExternalReference is always empty. The handler reads the "BillPayment" object and adds the
 * payee's image from SSBillPayeeResource.
 */
using System.Collections.Specialized;
namespace Lanvitec.VMS.Mobile
{
    public class SSWebServiceSubmitBillPayment : SSWebServiceModuleDealer
    {
        protected override string Function { get { return "SubmitBillPayment"; } }

        /// <summary>
        /// Stays null until a successful reply is parsed.
        /// </summary>
        public SSBillPaymentHistory m_Record;

        public SSWebServiceSubmitBillPayment(string Payee, string Reference1, string Reference2, string Mobile, decimal Amount, string Remark)
        {
            NameValueCollection Params = new NameValueCollection();
            Params.Add("Payee", Payee);
            Params.Add("Reference1", Reference1);
            Params.Add("Reference2", Reference2);
            Params.Add("ExternalReference", "");
            Params.Add("Mobile", Mobile);
            // The amount always gets two decimals and no leading zero when it is under one. For
            // example, 12.5 becomes "12.50" and 0.5 becomes ".50". Extra integer digits are still
            // printed, so 123456.789 becomes "123456.79".
            Params.Add("Amount", Amount.ToString("#####.00", System.Globalization.CultureInfo.InvariantCulture));
            Params.Add("Remark", Remark);
            Init(Params);
        }

        protected override void Web_OnCompleted(SSXMLParser xml)
        {
            if (!Successful) return;

            var jobj = xml.JSONResult["BillPayment"];
            var ObjPayeeResource = new SSBillPayeeResource();
            string GUID = SSJSON.GetStringFromJSONObject(jobj, "BillID");
            string Time = SSJSON.GetStringFromJSONObject(jobj, "Time");
            string PayeeCode = SSJSON.GetStringFromJSONObject(jobj, "PayeeCode");
            string PayeeName = SSJSON.GetStringFromJSONObject(jobj, "PayeeName");
            string Reference = SSJSON.GetStringFromJSONObject(jobj, "Reference");
            string DealerNumber = SSJSON.GetStringFromJSONObject(jobj, "DealerNumber");
            string Reference1 = SSJSON.GetStringFromJSONObject(jobj, "Reference1");
            string Reference2 = SSJSON.GetStringFromJSONObject(jobj, "Reference2");
            string Status = SSJSON.GetStringFromJSONObject(jobj, "Status");
            decimal Amount = SSJSON.GetDecimalFromJSONObject(jobj, "Amount");
            string Reason = SSJSON.GetStringFromJSONObject(jobj, "Reason");
            string Remark = SSJSON.GetStringFromJSONObject(jobj, "Remark");
            string Image = ObjPayeeResource.GetImageByPayee(PayeeCode);
            // ProcessedTime is not set here, because this reply is read without a "Processed"
            // field.
            m_Record = new SSBillPaymentHistory { GUID = GUID, Amount = Amount, Image = Image, PayeeCode = PayeeCode, PayeeName = PayeeName, DealerNumber = DealerNumber, Time = Time, Status = Status, Reason = Reason, Reference1 = Reference1, Reference2 = Reference2, Reference = Reference, Remark = Remark };
        }
    }
}
