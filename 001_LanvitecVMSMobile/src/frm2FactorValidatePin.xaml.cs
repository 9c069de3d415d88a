/*
 * A modal page takes a PIN, passes it to a web service object when Submit is tapped, and closes
 * itself once the service confirms the PIN, setting IsValidated first. A progress dialog shows
 * while the request runs. Request failures and wrong PINs show an alert and leave the page open.
 * Cancel closes it with IsValidated unchanged.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm2FactorValidatePin : SSContentPage
    {
        private SSWebService2FactorValidatePin m_Web;

        /// <summary>
        /// Set to true only when the service confirms the PIN, just before the page pops.
        /// </summary>
        public bool IsValidated { get; set; }

        private bool m_IsLoaded;

        public frm2FactorValidatePin()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            txtPIN.Text = "";

            base.OnAppearing();

            // Any appearance after the first pops the modal; the first appearance only records
            // that the page has loaded.
            if (m_IsLoaded)
            {
                Navigation.PopModalAsync();
            }
            m_IsLoaded = true;
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync(true);
        }

        private void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            // Each submit builds a new service object, and Web_OnCompleted reads its results
            // through this field.
            m_Web = new SSWebService2FactorValidatePin(txtPIN.Text);

            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;

            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();

            // An unsuccessful request shows the service's message and keeps the entered PIN.
            if (!m_Web.Successful)
            { 
                DisplayAlert(Title, m_Web.Message, LanguageController.OK);
                return;
            }

            if (m_Web.IsValidated)
            {
                IsValidated = true;

                Navigation.PopModalAsync();
            }
            else
            {
                DisplayAlert(Title, "Incorrect PIN", LanguageController.OK);

                txtPIN.Text = "";
            }
        }
    }
}
