/*
 * Changes the user's password. The Change button rejects blank fields or a new password that
 * differs from the confirmation, then sends the current and new passwords in a web-service
 * request; its start shows a progress dialog, and its completion reports the result and, on
 * success, closes the modal page.
 */
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmChangePassword : SSContentPage
	{
        /// <summary>
        /// Kept as a field so the completion handler can read the outcome; each click replaces it
        /// with a new request.
        /// </summary>
        private SSWebServiceSubmitChangePassword m_Web;
		public frmChangePassword () { InitializeComponent (); }
        void Change_Clicked(System.Object sender,System.EventArgs e) {
            if (!ValidateInput()) return;
            ChangePassword();
        }
        private bool ValidateInput() {
            string StrCurrent = txtPasswordCurrent.Text;
            string StrNew = txtPasswordNew.Text;
            string StrConfirm = txtPasswordConfirm.Text;
            if (string.IsNullOrWhiteSpace(StrCurrent) || string.IsNullOrWhiteSpace(StrNew) || string.IsNullOrWhiteSpace(StrConfirm)) {
                DisplayAlert("Password", "Please enter all passwords", LanguageController.OK);
                return false; }
            // Blank entries were rejected above, so only a mismatch remains to catch.
            if (string.Compare(StrNew, StrConfirm) != 0) {
                DisplayAlert("Password", "New password and confirm password must be identical", LanguageController.OK);
                return false; }
            return true;
        }
        private void ChangePassword() {
            m_Web = new SSWebServiceSubmitChangePassword(txtPasswordCurrent.Text, txtPasswordNew.Text);
            // Handlers are attached before Start so both callbacks are in place when the request
            // begins.
            m_Web.OnStarted += new SSWebServiceModule.Started(Web_OnStarted);
            m_Web.OnCompleted += new SSWebServiceModule.Complete(Web_OnCompleted);
            m_Web.Start();
        }
        private void Web_OnStarted() {
            ProgressDialog.ShowDialog(LanguageController.PleaseWait);
        }
        private void Web_OnCompleted() {
            ProgressDialog.Hide();
            if (!m_Web.Successful) {
                // On failure the request's Status text is shown as the message.
                DisplayAlert("Password", m_Web.Status, LanguageController.OK); }
            else {
                DisplayAlert("Password", "Password Changed", LanguageController.OK);
                Navigation.PopModalAsync();
            }
        }

    }
}
