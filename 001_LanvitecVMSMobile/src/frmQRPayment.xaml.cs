/*
 * Shows a QR code for paying for the given product and then polls until the payment reaches a
 * final status. On appearing it sends "AllowLandscape", shows the product image and starts the QR
 * request. A successful reply fills in the limit, the reference and a 600x600 QR image, then
 * starts querying the status by that reference every half second. A status of P, F or S (any case)
 * pushes the status page and removes pages back to the menu page; any other status queries again,
 * up to 300 times.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmQRPayment : SSContentPage
    {
        /// <summary>
        /// Remaining status queries. Each poll takes one, so with the 500 ms delay polling gives up
        /// after 300 queries, about 150 seconds plus request time.
        /// </summary>
        int IntQueryCount = 300;
        SSShopping.SSShoppingCategory m_Product;

        SSWebServiceSubmitGetQRCode QR;
        QRPaymentQueryQRStatus QRStatus;

        public frmQRPayment(SSShopping.SSShoppingCategory product)
        {
            InitializeComponent();

            m_Product = product;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Send<frmQRPayment>(this, "AllowLandscape");

            LoadInfo();

            SubmitQRCode();
        }

        void LoadInfo()
        {
            imgPayer.Source = (ImageSource)m_Product.Image;
        }

        void GenerateQRCode()
        {
            lblPandaBalance.Text = QR.Limit.ToString("#,###,##0.00");
            lblPandaReference.Text = QR.Reference;

            var strQRCode = QR.QRCode;

            imgQR.Source = DependencyService.Get<VMSInterfaceQRCode>().GetQRCode(
                BarcodeFormat.QR, strQRCode, new Size(600, 600));
        }

        void SubmitQRCode()
        {
            QR = new SSWebServiceSubmitGetQRCode();
            QR.OnCompleted += QR_OnCompleted;
            QR.OnStarted += QR_OnStarted;
            QR.Start();
        }

        private void QR_OnStarted()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;
        }

        private void QR_OnCompleted()
        {
            loading.IsRunning = false;
            loading.IsVisible = false;

            if (QR.Successful == false)
            {
                DisplayAlert("QR Payment", QR.Description, LanguageController.OK);
                Navigation.PopAsync();
                return;
            }

            // A code shorter than five characters counts as a failed retrieval, handled like an
            // unsuccessful request: alert, then leave the page.
            if (QR.QRCode.Length < 5)
            {
                DisplayAlert("QR Payment", "Failed to retrieve QR Code", LanguageController.OK);
                Navigation.PopAsync();
                return;
            }

            GenerateQRCode();

            GetQRStatus();
        }

        async void GetQRStatus()
        {
            // The delay comes before the count check, so the last call still waits 500 ms before
            // it returns without querying.
            await System.Threading.Tasks.Task.Delay(500);

            if (IntQueryCount <= 0)
                return;

            IntQueryCount--;

            // A fresh query object is made for each poll and replaces the field, which
            // Query_OnCompleted then reads.
            QRStatus = new QRPaymentQueryQRStatus();
            QRStatus.OnCompleted += Query_OnCompleted;
            QRStatus.GetQRStatus(QR.Reference);
        }

        private void Query_OnCompleted()
        {
            if (string.Compare(QRStatus.QRStatus.QRStatus, "P", true) == 0 ||
                string.Compare(QRStatus.QRStatus.QRStatus, "F", true) == 0 ||
                string.Compare(QRStatus.QRStatus.QRStatus, "S", true) == 0)
            {
                Navigation.PushAsync(new frmQRPaymentStatus(m_Product, QR.Reference));

                SSNavigationPage.RemovePageToPage(Navigation, SSGlobal.MenuPage);

                return;
            }

            // Any other status, including one not yet set, leads to another delayed query.
            GetQRStatus();
        }
    }
}
