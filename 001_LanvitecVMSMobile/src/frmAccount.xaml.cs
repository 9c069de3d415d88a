/*
 * Shows the user's account page: each time it appears it requests an account summary and fills in
 * the name, balance, phone numbers and a QR image from the result. The constructor runs Init once
 * to set the logo and payment-gateway image. LoadSummary starts the request, Summary_OnStarted
 * shows a progress dialog, and Summary_OnCompleted hides it, then either shows an alert or fills
 * the fields. The remaining buttons open other pages modally or show top-up choices.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using ZXing.Common;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAccount : SSContentPageCustom
    {
        /// <summary>
        /// Holds the most recent summary request; a new one replaces it on every appearance, and
        /// GenerateQRCode reads Name from it after completion.
        /// </summary>
        private SSWebServiceSummary m_Summary;

        public frmAccount()
        {
            InitializeComponent();
            // Init must follow InitializeComponent because it sets imgLogo and cmdPaymentGateway,
            // which exist only once the XAML is loaded.
            Init();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from any modal page opened here refreshes the
            // balance and numbers.
            LoadSummary();
        }

        private void TopupGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            TopupActionSheet();
        }

        private void cmdNotification_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmNotification(), false);
        }

        private void cmdBankIn_Clicked(object sender, EventArgs e)
        {
            DisplayBankIn();
        }

        private void cmdJomPay_Clicked(object sender, EventArgs e)
        {
            DisplayGateway();
        }

        private void cmdMBBQR_Clicked(object sender, EventArgs e)
        {
            DisplayMBB();
        }

        private void MalaysiaNationalQR_OnClick(object sender, EventArgs e)
        {
            DisplayDuitNow();
        }

        private void cmdDealer_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmDealerList());
        }

        private void cmdTransaction_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmTransactionList(), false);
        }

        private void Rates_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmDealerPercentage(), false);
        }

        private void cmdReports_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmReport());
        }

        private void cmdPassword_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmChangePassword());
        }

        private void Init()
        {
            imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);

            // The comparison ignores case, so "eghl" also matches; any other gateway keeps the
            // button's XAML image.
            if (String.Compare(SSGlobal.PaymentGateway, "EGHL", true) == 0)
            {
                cmdPaymentGateway.ImageSource = "eghl_logo";
            }

            AdjustButtonSpacing();
        }

        private void AdjustButtonSpacing()
        {
        }

        private void LoadSummary()
        {
            m_Summary = new SSWebServiceSummary();
            // Handlers are attached before Start so that the events raised by the request reach
            // this page.
            m_Summary.OnStarted += Summary_OnStarted;
            m_Summary.OnCompleted += Summary_OnCompleted;
            m_Summary.Start();
        }

        private void GenerateQRCode()
        {
            // The "ID|Name" text frmSignup1 reads from an introducer's QR.
            imgQR.Source = SSQRCode.GetQRCode(SSGlobal.DealerGUID + "|" + m_Summary.Name);
        }

        #region Summary

        void Summary_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void Summary_OnCompleted()
        {
            // The dialog is hidden before the success check, so it closes on failure as well as on
            // success.
            ProgressDialog.Hide();

            if (!m_Summary.Successful)
            {
                DisplayAlert("Summary", m_Summary.Status, LanguageController.OK);
                // On failure the fields keep the values from any earlier load.
                return;
            }

            NVName.Value = m_Summary.Name;
            NVBalance.Value = VMSConvert.ConvertToCurrencyString(m_Summary.Balance, true) + " pts";

            string strPhone = "";
            // Each number is trimmed and followed by CRLF, so two numbers give "A\r\nB\r\n" with a
            // trailing line break.
            for (int i = 0; i < m_Summary.Numbers.Count; i++)
            {
                strPhone += m_Summary.Numbers[i].ToString().Trim() + "\r\n";
            }

            // With no numbers, NVNumber and the QR image are left unchanged and no QR code is
            // generated.
            if (strPhone.Length > 0)
            {
                NVNumber.Value = strPhone;
                GenerateQRCode();
            }
        }

        #endregion
    }
}
