/*
 * A menu page whose tap handlers open the help, customer registration, visit history and user list
 * pages, as well as a scanner. Each scan opens a new modal scanner and subscribes to its OnScanned
 * event, so a non-blank result pushes a customer info page. Logout asks for confirmation, clears
 * the stored credentials, then pops the modal stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Customer main menu.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLMenu : SSContentPage
    {
        /// <summary>
        /// Holds the most recently opened scanner; each ViewScanner call replaces it with a fresh
        /// instance.
        /// </summary>
        private frmMLCustomerScan m_Scanner = null;
        public frmMLMenu()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Camera permission is requested every time the page appears, before any scan can
            // start from it.
            SSPermission.RequestCameraPermission();
            ProgressDialog.Hide();
        }

        #region " Private Methods"
        private void imgHelpTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frmHelp());
        }
        private void CustomerTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new frmMLCustomerRegister()));
        }
        private void ScanTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ViewScanner();
        }

        private void HistoryTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frmMLCustomerVisitRecord());
        }
        private async void LogoutTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Choosing cancel returns before anything is cleared, so the user stays logged in.
            if (! await DisplayAlert(LanguageController.Logout,"Are you sure you want to logout?",LanguageController.OK,LanguageController.Cancel))
            {
                return;
            }

            SSGlobal.ClearCredential();
            // Credentials are cleared first, then the topmost modal page is popped.
            await Navigation.PopModalAsync();
        }
        #endregion

        private void ViewScanner()
        {
            m_Scanner = new frmMLCustomerScan();
            m_Scanner.OnScanned += Scanner_OnScanned;
            Navigation.PushModalAsync(m_Scanner);
        }

        private void Scanner_OnScanned(string StrText)
        {
            // Text such as "  " trims to length 0 and opens nothing; any other text is passed
            // untrimmed to the info page.
            if (StrText.Trim().Length > 0)
            {
                Navigation.PushAsync(new frmMLCustomerInfo(StrText));
            }
        }

        private void mnuProfile_Clicked(object sender, EventArgs e)
        {

        }

        private void mnuUserList_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frmMLViewUser());
        }
    }
}
