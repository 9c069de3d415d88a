/*
 * Shows the details of one bill payment and lets the user print a receipt for it, or copy or share
 * a text summary of it. The constructor stores the payment, then fills the labels and fades in a
 * background colour taken from the payment. Printing, copying and sharing all read that same
 * stored payment.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBillPaymentDetail : SSContentPage
    {
        private SSBillPaymentHistory m_payment;

        public frmBillPaymentDetail(SSBillPaymentHistory payment)
        {
            this.InitializeComponent();
            // The payment must be stored before LoadInfo, which reads it, and InitializeComponent
            // must run first so the controls exist.
            this.m_payment = payment;
            this.LoadInfo();
        }

        private async void cmdPrint_Clicked(object sender, EventArgs e)
        {
            // Nothing is printed unless the user confirms.
            if(await this.DisplayAlert("Print Receipt", "Do you want to print this receipt?", LanguageController.OK, LanguageController.Cancel) == false)
                return;

            try
            {
                VMSReceiptBill receipt = new VMSReceiptBill(this.m_payment);
                // The completion handler is attached before Render and Print so that it is in
                // place when printing finishes.
                receipt.OnPrintingCompleted += new VMSReceiptBase.DelegatePrintingCompleted(this.Receipt_OnPrintingCompleted);
                receipt.Render();
                receipt.Print();
            }
            catch(Exception ex)
            {
                // Any error from building, rendering or printing the receipt is shown as an alert.
                await this.DisplayAlert("Print Receipt", ex.Message, LanguageController.OK);
            }
        }

        private void cmdCopy_Clicked(object sender, EventArgs e)
        {
            SSClipboard.CopyToClipboard(this, this.GetShareText());
        }

        private void cmdShare_Clicked(object sender, EventArgs e)
        {
            SSSharing.ShareText(this.GetShareText());
        }

        private void Receipt_OnPrintingCompleted()
        {
        }

        // Methods
        private void LoadInfo()
        {
            SSBillPayeeResource payeeResource = new SSBillPayeeResource();

            this.imgLogo.Source = this.m_payment.Image;
            this.lblName.Text = payeeResource.GetNameByPayee(this.m_payment.PayeeCode);

            this.NVTime.Value = this.m_payment.Time;
            this.NVNumber.Value = this.m_payment.Reference1;
            this.NVAmount.Value = "RM " + VMSConvert.ConvertToCurrencyString(this.m_payment.Amount, true);
            this.NVReferenceVMS.Value = this.m_payment.Reference;
            // The reason is added in parentheses only when it is not blank after trimming, for
            // example "Failed (Timeout)".
            this.NVStatus.Value = this.m_payment.StatusDescription + (this.m_payment.Reason.Trim().Length > 0 ? " (" + this.m_payment.Reason + ")" : "");
            this.NVProcessedTime.Value = this.m_payment.ProcessedTime;

            this.ChangeBackgroundColor(Color.FromHex(this.m_payment.Color));
        }

        private void ChangeBackgroundColor(Color clrBack)
        {
            this.viewBackTemp.BackgroundColor = clrBack;
            // The new colour is set on the view underneath first, then the top view fades out over
            // 2000 ms to reveal it. The continuation is marshalled back to the main thread to give
            // the top view the same colour and restore its opacity.
            this.viewBack.FadeTo(0.0, 2000, null).ContinueWith(result => Device.BeginInvokeOnMainThread(() =>
            {
                this.viewBack.BackgroundColor = clrBack;
                this.viewBack.FadeTo(1.0, 1, null);
            }));
        }

        private string GetShareText()
        {
            string result = "";

            // Every line starts with a newline, so the text begins with one.
            result += "\nPayee: " + this.m_payment.PayeeName;
            result += "\nReference: " + this.m_payment.Reference;
            result += "\nAcc. No: " + this.m_payment.Reference1;
            result += "\nAmount: " + this.m_payment.AmountWithRM;
            result += "\nStatus: " + this.m_payment.StatusDescription;

            return result;
        }
    }

}
