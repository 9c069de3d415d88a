/*
 * Shows the outcome of a QR payment for one reference by polling a status query until it stops
 * reporting pending. OnAppearing shows the product image and starts GetQRStatus, which waits half
 * a second, uses up one attempt and starts a new query. The query's completion handler either
 * polls again on "P" or fills in the result labels for "F" or "S". The complete button closes the
 * page.
 */
using System;
using System.Threading;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmQRPaymentStatus : SSContentPage
    {
        private SSShopping.SSShoppingCategory m_Product;
        private QRPaymentQueryQRStatus QRStatus;

        /// <summary>
        /// Counts the attempts left. It is never reset, so with 500 ms between calls there are at
        /// most 600 queries, lasting at least five minutes, after which polling stops without
        /// showing any status.
        /// </summary>
        private int IntQueryCount = 600;

        private string m_StrReference = "";

        public frmQRPaymentStatus(SSShopping.SSShoppingCategory product, string StrReference)
        {
            InitializeComponent();

            m_Product = product;
            m_StrReference = StrReference;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The product image is set before polling starts.
            LoadInfo();

            GetQRStatus();
        }

        private void LoadInfo()
        {
            imgPayer.Source = (ImageSource)m_Product.Image;
        }

        private async void GetQRStatus()
        {
            await System.Threading.Tasks.Task.Delay(500);

            if (IntQueryCount <= 0)
            {
                return;
            }

            IntQueryCount--;

            // A fresh query object is made for each attempt, so each handler is attached to one
            // query only, and the field holds the latest query for Query_OnCompleted to read.
            QRStatus = new QRPaymentQueryQRStatus();

            QRStatus.OnCompleted += new QRStatusCompleted(Query_OnCompleted);

            QRStatus.GetQRStatus(m_StrReference);
        }

        private void Query_OnCompleted()
        {
            // The codes are compared ignoring case. Any code other than P, F or S stops polling
            // and leaves the page as it is.
            if (String.Compare(QRStatus.QRStatus.QRStatus, "P", true) == 0)
            {
                GetQRStatus();
            }
            else if (String.Compare(QRStatus.QRStatus.QRStatus, "F", true) == 0)
            {
                this.lblStatus.Text = "Failed!";
                this.lblStatus.TextColor = Color.Red;
                this.imgStatus.Source = "paymentfail.png";

                this.cmdComplete.IsVisible = true;
            }
            else if (String.Compare(QRStatus.QRStatus.QRStatus, "S", true) == 0)
            {
                this.lblStatus.Text = "Successful!";
                this.lblStatus.TextColor = Color.Green;
                this.imgStatus.Source = "paymentsuccess.png";

                // For example, an amount of 1234.5 is shown as "RM 1,234.50".
                this.lblAmount.Text = "RM " + QRStatus.QRStatus.Amount.ToString("#,###,##0.00");
                this.lblPandaAmount.Text = "RM " + QRStatus.QRStatus.Amount.ToString("#,###,##0.00");

                this.lblPandaReference.Text = m_StrReference;
                this.lblVendorReference.Text = QRStatus.QRStatus.PaymentReference;
                this.lblPaymentTime.Text = QRStatus.QRStatus.PaymentDateTime.ToString("yyyy-MM-dd HH:mm:ss");

                this.cmdComplete.IsVisible = true;
            }
        }

        public void cmdComplete_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }
    }
}
