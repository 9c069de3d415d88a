/*
 * Turns off two-factor sign-in for the current user in a modal page. When the page appears it asks
 * a web service to send an OTP by SMS. The proceed button checks the typed code's length, then
 * sends it to a second service with the enabled state set to false. Each request shows a progress
 * dialog while it runs, hides it when done, and shows the service's message on failure. Only a
 * successful disable raises ShouldClosePrevious before the modal is popped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm2FactorDisableFeature : SSContentPage
    {
        /// <summary>
        /// Public flag set to true only after the disable request succeeds; it stays false on
        /// cancel or failure.
        /// </summary>
        public bool ShouldClosePrevious = false;
        private SSWebServiceRequestOTP m_WebOTP = null;
        private SSWebService2FactorSetEnabled m_Web2Factor = null;

        public frm2FactorDisableFeature()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The OTP is requested as soon as the page appears, so a code is on its way before the
        /// user can type one.
        /// </summary>
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            RequestOTP();
        }


        #region Others

        #region Proceed

        private void cmdProceed_Clicked(object sender, EventArgs e)
        {
            if (!ValidateOTP())
                return;

            Disable2Factor();
        }

        private bool ValidateOTP()
        {
            // A null entry counts as empty, and only the length is checked. " 12345 " trims to 5
            // characters and fails, while any 6 or more characters pass, digits or not.
            if ((txtOTP.Text ?? string.Empty).Trim().Length < 6)
            {
                DisplayAlert("OTP", "Invalid OTP Length", LanguageController.OK);
                return false;
            }

            return true;
        }

        private void Disable2Factor()
        {
            // The false argument is the enabled state being requested, which switches the feature
            // off.
            m_Web2Factor = new SSWebService2FactorSetEnabled(txtOTP.Text.Trim(), false);
            m_Web2Factor.OnStarted += Web2Factor_OnStarted;
            m_Web2Factor.OnCompleted += Web2Factor_OnCompleted;
            m_Web2Factor.Start();
        }

        private void Web2Factor_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Web2Factor_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure the page stays open, so the user can correct the code and press proceed
            // again.
            if (!m_Web2Factor.Successful)
            {
                DisplayAlert(Title, m_Web2Factor.Message, LanguageController.OK);
                return;
            }

            // The flag is set before the page is popped.
            ShouldClosePrevious = true;
            Navigation.PopModalAsync();
        }

        #endregion

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void RequestOTP()
        {
            m_WebOTP = new SSWebServiceRequestOTP();
            m_WebOTP.OnStarted += WebOTP_OnStarted;
            m_WebOTP.OnCompleted += WebOTP_OnCompleted;
            m_WebOTP.Start();
        }
        private void WebOTP_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void WebOTP_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure the label keeps its old text, and no new OTP request is made.
            if (m_WebOTP.Successful)
            {
                lblOTP.Text = "OTP has been sent to your mobile phone via SMS, please enter the OTP to disable this feature";
            }
            else
            {
                DisplayAlert(Title, m_WebOTP.Message, LanguageController.OK);
            }
        }

        #endregion
    }
}
