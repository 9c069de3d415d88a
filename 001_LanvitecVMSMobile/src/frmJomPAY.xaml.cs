/*
 * Payment-instructions page that shows a layout chosen by the bank-in channel given to the
 * constructor, then on each appearance wires a tap on the link label and copies the summary's
 * first number into the reference label. Init must run after InitializeComponent, since it sets
 * named XAML elements.
 */
using Lanvitec.Mobile;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmJomPay : SSContentPage
    {
        /// <summary>
        /// May be null; OnAppearing then skips filling the reference label.
        /// </summary>
        private SSWebServiceSummary m_Summary;

        public frmJomPay(SSWebServiceSummary summary, BankInChannel channel)
        {
            m_Summary = summary;
            InitializeComponent();

            Init(channel);
        }

        protected override void OnAppearing()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {

                Device.OpenUri(new Uri("https://www.facebook.com/108903099275599/posts/1071672436331989/"));
            };

            // OnAppearing runs on every display, so the recognizer is added only once to keep taps
            // from stacking handlers.
            if (linkJomPAY.GestureRecognizers.Count == 0)
            {
                linkJomPAY.GestureRecognizers.Add(tapGestureRecognizer);
            }

            if (m_Summary != null)
            {
                // Only the first number is shown; an empty list leaves the label unchanged.
                if (m_Summary.Numbers.Count > 0)
                {
                    lblReference1.Text = m_Summary.Numbers[0];
                }

                LoadProcessingFee();
            }
        }

        private void Init(BankInChannel channel)
        {
            // Each channel check is independent; a channel matching none leaves the layouts as the
            // XAML defines them.
            if (channel == BankInChannel.JOMPAY)
            {
                Title = "JomPay";
                layoutJomPAY.IsVisible = true;
            }

            if (channel == BankInChannel.Maybank)
            {
                viewTop.Title = "Maybank QR";
                // The QR image path is built from the configured domain, so it follows
                // SSSetting.SETTING_DOMAIN.
                imgQR.Source = SSSetting.SETTING_DOMAIN + "/vms/image/mbbqr.jpg";
                layoutQR.IsVisible = true;
            }

            if (channel == BankInChannel.DuitNow)
            {
                viewTop.Title = "DuitNow QR";
                imgQR.Source = SSSetting.SETTING_DOMAIN + "/vms/image/duitnowqr.png";
                layoutQR.IsVisible = true;
            }
        }

        private void LoadProcessingFee()
        {

        }
    }
}
