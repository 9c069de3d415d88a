/*
 * Modal page that, each time it appears, asks a web service for a two-factor setup code and shows
 * it on screen, with a progress dialog while waiting; if the request fails, it shows the service's
 * message and closes itself.
 */
using Lanvitec.Security;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm2FactorRequestSetupCode : SSContentPage
    {
        /// <summary>
        /// Set to true when the request finishes, whether it succeeds or fails; it stays false if
        /// the page closes before then.
        /// </summary>
        public bool ShouldClosePrevious = false;

        public frm2FactorRequestSetupCode()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so coming back to this page sends a new request and
            // replaces m_Web.
            RequestSetupCode();
        }

        private void cmdClose_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private SSWebService2FactorRequestSetupCode m_Web;

        private void RequestSetupCode()
        {
            // The handlers are attached before Start so the progress dialog can be shown when the
            // request begins.
            this.m_Web = new SSWebService2FactorRequestSetupCode();
            this.m_Web.OnStarted += Web_OnStarted;
            this.m_Web.OnCompleted += Web_OnCompleted;
            this.m_Web.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Web_OnCompleted()
        {
            // The dialog is hidden before either branch, so it never stays open after a result.
            ProgressDialog.Hide();

            if (!this.m_Web.Successful)
            {
                DisplayAlert(Title, this.m_Web.Message, LanguageController.OK);
                ShouldClosePrevious = true;
                Navigation.PopModalAsync();
            }
            else
            {
                this.lblSetupCode.Text = this.m_Web.SetupCode;
                ShouldClosePrevious = true;
            }
        }
    }
}
