/*
 * Shows one bank-in record passed to the constructor. On first appearance, its colour fades in as
 * the background, its status picks an image and its fields fill the labels; the submit button
 * closes the modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Runtime.Serialization.Json;
using System.Json;
using Lanvitec.Security;


namespace Lanvitec.VMS.Mobile 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBankInResult : SSContentPage
    {
        private SSBankInHistory m_history;

        public frmBankInResult (SSBankInHistory history)
        {
            m_history = history;
            InitializeComponent ();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            LoadInfo();
        }

        private void LoadInfo()
        {
            ChangeBackgroundColor(Color.FromHex(m_history.Color));

            // Only statuses "A" and "R" set the image; any other status keeps the image from the
            // markup.
            if (m_history.Status == "A")
                imgStatus.Source = "success";

            if (m_history.Status == "R")
                imgStatus.Source = "failed";

            nvDealerName.Value = m_history.DealerName;
            nvAmount.Value = m_history.Amount.ToCurrency(true);
            nvProcessingFee.Value = m_history.ProcessingFee.ToCurrency(true);
            nvPaymentMethod.Value = m_history.BankWithMethod;
            nvTime.Value = m_history.Time.ToDateTimeFormat(SSExtension.FormatDateTime.yyyy_MM_dd_HH_mm_ss);
            nvStatus.Value = m_history.StatusDescription;
            nvReference.Value = m_history.Reference;
            nvPaymentReference.Value = m_history.PaymentReference;

            // A blank or whitespace-only reason leaves the description as it is.
            if (m_history.Reason.Trim().Length > 0)
                nvDescription.Value = m_history.Reason;

        }

        void ChangeBackgroundColor(Color clrBack)
        {
            viewBackTemp.BackgroundColor = clrBack;

            // The new colour shows at once on the back view while the front view fades out over
            // two seconds. The front view then takes the colour and returns to full opacity on the
            // main thread.
            viewBack.FadeTo(0, 2000).ContinueWith((result) => Device.BeginInvokeOnMainThread(() =>
            {
                viewBack.BackgroundColor = clrBack;

                viewBack.FadeTo(1, 1);
            }));
        }

        private void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
