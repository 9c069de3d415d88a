/*
 * Lets the user pay money in through the configured payment gateway. Each time the page appears it
 * shows the gateway logo and fetches the processing fees from a web service, then lists them. The
 * user enters an amount, an optional email and a remark, and ticks the terms box. After checks and
 * a confirmation, the entry goes to a second service. On success the modal stack is unwound and a
 * payment page opens for the ID the service returned.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.Security;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBankInGateway : SSContentPage
    {
        public frmBankInGateway()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Recreated on every OnAppearing; the completion handler and the list height handler both
        /// read its Records.
        /// </summary>
        private SSWebServiceDealerGatewayProcessingFee m_Web;
        private SSWebServiceSubmitBankInInfoGateway m_WebBankIn;
        /// <summary>
        /// Starts at MinValue so the first back press always shows the toast instead of leaving.
        /// </summary>
        private DateTime m_DtBackPressedTime = DateTime.MinValue;

        #region FORM FUNCTION

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DisplayLogo();
            GetRecords();
        }

        protected override bool OnBackButtonPressed()
        {
            // Only a second press within 2 seconds of the last toast reaches the base handler. For
            // example, presses at 0s and 1.5s leave the page, while a press at 3s shows the toast
            // again.
            if (DateTime.Now.Subtract(m_DtBackPressedTime) > new TimeSpan(0, 0, 2))
            {
                SSToast.Toast(this, "Press back again to exit", ToastDelay.Short);
                m_DtBackPressedTime = DateTime.Now;
                return true;
            }
            
            return base.OnBackButtonPressed();
        }

        private void lstFee_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                // Each fee row gets 30 units, so 3 records give 90. Any exception, such as when
                // m_Web or its Records is not yet set, leaves the height unchanged.
                lstFee.HeightRequest = m_Web.Records.Count * 30;
            }
            catch
            {
                // do nothing
            }
        }

        #endregion

        #region CONTROL EVENT

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;

            ((ListView)sender).SelectedItem = null; // de-select listview after ItemTapped
        }

        private void chkAgree_Tapped(object sender, EventArgs e)
        {
            // Tapping the label flips the checkbox, and ValidateInput will not pass unless it is
            // checked.
            chkAgree.IsChecked = !chkAgree.IsChecked;
        }

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            if (!ValidateInput()) return;

            // ValidateInput runs first, so invalid input never reaches the confirmation prompt.
            if (!await DisplayAlert(Title, "Are you sure to proceed?", LanguageController.Yes, LanguageController.No))
                return;

            SubmitBankIn();
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        #endregion

        #region PRIVATE FUNCTION

        private bool ValidateInput()
        {
            decimal amount;
            // Text such as "0" parses, but the next check rejects it, along with negative amounts.
            if (!decimal.TryParse(txtAmount.Text, out amount))
            {
                DisplayAlert(Title, "Please enter valid amount", LanguageController.OK);
                return false;
            }

            if (amount <= decimal.Zero)
            {
                DisplayAlert(Title, "Please enter positive amount", LanguageController.OK);
                return false;
            }

            // Email is optional, so blank or all-space input skips the format check.
            var email = txtEmail.Text.Trim();
            if (email.Length > 0)
            {
                if (!SSValidation.IsEmail(email))
                {
                    DisplayAlert(Title, "Please enter valid email address", LanguageController.OK);
                    return false;
                }
            }

            // Checks run as amount, email, then agreement, and only the first failure is reported.
            if (!chkAgree.IsChecked)
            {
                DisplayAlert(Title, "Please agree to Terms and Conditions", LanguageController.OK);
                return false;
            }

            return true;
        }

        private void DisplayLogo()
        {
            // The comparison ignores case. Other gateways keep the image set in the page layout.
            if (string.Compare(SSGlobal.PaymentGateway, "EGHL", true) == 0)
            {
                imgLogo.Source = "eghl_logo";
            }
        }

        private void GetRecords()
        {
            // The handlers are attached before Start so that neither event is missed.
            m_Web = new SSWebServiceDealerGatewayProcessingFee();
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

            // The list is cleared first so that a failed reload shows no stale fees.
            lstFee.ItemsSource = null;
            if (!m_Web.Successful)
            {
                DisplayAlert(Title, m_Web.Status, LanguageController.OK);
            }
            else
            {
                lstFee.ItemsSource = m_Web.Records;
                // Only the first fee record's rate is shown; an empty list leaves the label as it is.
                if (m_Web.Records.Count > 0)
                    lblPercentage.Text = $"Service Fee {m_Web.Records[0].RateType} will be included";
            }
        }

        private void SubmitBankIn()
        {
            // The amount is read from the text again, the same text that ValidateInput accepted.
            m_WebBankIn = new SSWebServiceSubmitBankInInfoGateway(SSGlobal.PaymentGateway, txtAmount.Text.ToDecimal(), txtEmail.Text.Trim(), txtRemark.Text.Trim());
            m_WebBankIn.OnCompleted += WebBankIn_OnCompleted;
            m_WebBankIn.OnStarted += WebBankIn_OnStarted;
            m_WebBankIn.Start();
        }

        private void WebBankIn_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void WebBankIn_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_WebBankIn.Successful)
            {
                DisplayAlert(Title, m_WebBankIn.Status, LanguageController.OK);
            }
            else
            {
                // Pops modal pages until an account page or the menu page is on top, and only then
                // pushes the payment page for the returned BankInID.
                SSNavigationPage.PopModalPageToPage(Navigation, (p) => p is frmAccount || p == SSGlobal.MenuPage);

                var x = new frmBankInPaymentGateway(m_WebBankIn.Response.BankInID);
                Navigation.PushModalAsync(x, true);
            }
        }

        #endregion
    }
}
