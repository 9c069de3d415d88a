/*
 * Fills a help page with support contact details and opens a modal page showing the terms, privacy
 * or refund text when its label is tapped; Back removes the top modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmHelp : SSContentPage
    {
        protected override bool IsLoginPage { get { return true; } }

        public frmHelp()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the label fields; before it they
            // are still null.
            DisplayInfo();
        }

        private void lblTnC_Tapped(object sender, EventArgs e)
        {
            // The HTMLType argument tells the shared frmTnC page which text to load; true animates
            // the transition.
            Navigation.PushModalAsync(new frmTnC(frmTnC.HTMLType.TermsAndConditions), true);
        }

        private void lblPrivacy_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmTnC(frmTnC.HTMLType.PrivacyPolicy), true);
        }
    
		private void lblRefund_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmTnC(frmTnC.HTMLType.RefundPolicy), true);
        }

		private void Back_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void DisplayInfo()
        {
            lblMobile.Text = SSGlobal.SupportMobile;
            lblEmail.Text = SSGlobal.SupportEmail;
            lblFacebook.Text = SSGlobal.SupportFacebook;
            lblPoweredBy.Text = SSSetting.SETTING_POWERED_BY;
        }
    }
}
