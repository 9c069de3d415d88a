/*
 * Runs a sign-up page: it checks the name, user ID and password fields, asks the user to confirm,
 * then starts a registration web request. The request's started and completed events show and hide
 * a progress dialog and report the result. A successful registration returns to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLCreateUser : SSContentPage
    {
        /// <summary>
        /// Kept as a field so web_OnCompleted can read the request's Successful, Status and
        /// Message; each submit replaces it with a new request.
        /// </summary>
        private SSWebServiceMLRegisterUser m_web = null;

        public frmMLCreateUser() : base()
        {
            InitializeComponent();
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // ValidateInput shows its own alert for the first problem found, so nothing more is
            // needed here.
            if(!ValidateInput()) return;

            if(!await DisplayAlert("Sign Up", "Are you sure?", "Yes", "No")) return;

            // ValidateInput has already ensured these fields are non-null; the name and ID are
            // trimmed, but the password is sent exactly as typed.
            string name = txtName.Text.Trim();
            string userCode = txtUserID.Text.Trim();
            string password = txtPassword1.Text;

            m_web = new SSWebServiceMLRegisterUser(name,userCode,password);
            // The handlers are attached before Start so the dialog and the result handling run for
            // this request.
            m_web.OnStarted += new SSWebServiceModule.Started(web_OnStarted);
            m_web.OnCompleted += new SSWebServiceModule.Complete(web_OnCompleted);
            m_web.Start();
        }

        private bool ValidateInput()
        {
            if ((txtName.Text ?? "").Trim().Length <= 0 )
            {
                DisplayAlert("Input", "Please enter User Name", LanguageController.OK);
                return false;
            }

            if ((txtUserID.Text ?? "").Trim().Length <= 0)
            {
                DisplayAlert("Input", "Please enter User ID", LanguageController.OK);
                return false;
            }

            if ((txtPassword1.Text ?? "").Trim().Length <= 0)
            {
                DisplayAlert("Input", "Please enter password", LanguageController.OK);
                return false;
            }

            // The confirmation must match exactly, including case and surrounding spaces.
            if (String.Compare(txtPassword1.Text, txtPassword2.Text) != 0)
            {
                DisplayAlert("Input", "Password and confirm password is not matched", LanguageController.OK);
                return false;
            }

            return true; 
        }

        private void web_OnCompleted()
        {
            ProgressDialog.Hide();

            // A failed request reports its Status text and leaves the page open.
            if (m_web.Successful == false)
            {
                DisplayAlert(LanguageController.Signup, m_web.Status, LanguageController.OK);
                return;
            }
            
            // Even when the request succeeds, registration only counts as successful if the
            // returned Message is non-empty.
            if (m_web.Message.Trim().Length > 0)
            {
                DisplayAlert(LanguageController.Signup, "Successful register, please login using your logon credential", LanguageController.OK);
                Navigation.PopAsync();
            }
            else
            {
                DisplayAlert(LanguageController.Signup, "Failed to register", LanguageController.OK);
            }
        }

        private void web_OnStarted()
        {
            ProgressDialog.ShowDialog("Connecting...");
        }
    }
}
