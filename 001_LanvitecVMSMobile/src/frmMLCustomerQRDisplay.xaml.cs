/*
 * Shows a modal page with a QR code built from a customer identifier given to the constructor. The
 * image is set each time the page appears, and the Done button closes the top modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLCustomerQRDisplay : SSContentPage
    {
        public frmMLCustomerQRDisplay(string StrCustomerGUID)
        {
            InitializeComponent();
            m_StrCustomerGUID = StrCustomerGUID;
        }

        private string m_StrCustomerGUID { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The code runs on every appearance, so the image is rebuilt when the page is shown
            // again.
            GenerateQRCode();
        }

        void cmdDone_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void GenerateQRCode()
        {
            imgQR.Source = SSQRCode.GetQRCode(m_StrCustomerGUID);
        }
    }
}
