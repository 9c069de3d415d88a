/*
 * Submits a mobile top-up for one operator denomination. The constructor fills the labels and
 * decides whether the amount and extra-reference boxes show. Pressing submit validates the input,
 * asks for confirmation, and then starts a web service module. That module's started and completed
 * events toggle a progress dialog and the submit button. On success the page returns to the menu
 * page and opens the top-up history. m_Topup is kept in a field so the completion handler can read
 * its result.
 */
using Lanvitec.Security;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmFlexiTopupForm : SSContentPage
	{
		private SSOperatorDenom m_Denom;
		private SSWebServiceSubmitTopup m_Topup;

		public frmFlexiTopupForm(SSOperatorDenom denom)
		{
			InitializeComponent();
            m_Denom = denom;
            DisplayProduct();
		}

        private void DisplayProduct()
        {
            this.imgLogo.Source = m_Denom.Image;
            this.lblCompany.Text = m_Denom.OperatorName;
            this.lblName.Text = m_Denom.Name;

            // The amount box stays visible only for other-amount or payment denominations. When it
            // is hidden, validation skips the amount, and a null Text is submitted as zero.
            if (!m_Denom.IsOtherAmount && !m_Denom.IsPayment)
            {
                this.txtAmount.IsVisible = false;
            }

            // The trimmed extra reference both switches the box on and becomes its placeholder.
            // ValidateInput quotes that placeholder in its error message.
            if (m_Denom.ExtraReference.Trim().Length > 0)
            {
                this.txtExtraReference.IsVisible = true;
                this.txtExtraReference.Placeholder = m_Denom.ExtraReference.Trim();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public async void cmdSubmit_Clicked(Object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                return;
            }

            // GetDisplayNameForMessage gives "RM" plus the typed amount for entered amounts, for
            // example "RM10", and the denomination name otherwise.
            if (!await DisplayAlert("Topup", "Are you sure you want to topup " + GetDisplayNameForMessage() + " to " + txtNumber.Text.Trim(), "Yes", "No"))
            {
                return;
            }

            SubmitTopup();
        }

        protected void Amount_Changed(Object sender, EventArgs e)
        {
            // Cuts the text at the first point, so "12.5" becomes "12". Setting Text raises this
            // handler again, but the new text has no point, so it stops there.
            if (this.txtAmount.Text.IndexOf('.') >= 0)
            {
                txtAmount.Text = txtAmount.Text.Substring(0, txtAmount.Text.IndexOf('.'));
                DisplayAlert("Topup", "Please do not enter decimal point (.)", LanguageController.OK);
            }
        }

        private Boolean ValidateInput()
        {
            this.txtNumber.ResetBackgroundColor();
 
            String number = txtNumber.Text;
            String amount = txtAmount.Text;

            if (amount == null)
            {
                amount = "0";
            }
            if (number == null || number.Trim().Length <= 0)
            {
                DisplayAlert("Topup", "Please enter mobile number", LanguageController.OK);
                txtNumber.Error();
                return false;
            }

            if (txtAmount.IsVisible)
            {
                try
                {
                    // With the 5 minimum, "4" is rejected and "5" passes. Text that
                    // ConvertToDecimal cannot parse throws and lands in the catch as an invalid
                    // amount.
                    if (VMSConvert.ConvertToDecimal(amount) < 5)
                    {
                        DisplayAlert("Topup", "Miniumum amount is RM 5", LanguageController.OK);
                        return false;
                    }
                }
                catch
                {
                    DisplayAlert("Topup", "Invalid amount", LanguageController.OK);
                    return false;
                }
            }

            if (txtExtraReference.IsVisible)
            {
                // A null entry counts as empty, so the extra reference is required whenever its
                // box is shown.
                if ((txtExtraReference.Text == null ? "" : txtExtraReference.Text.Trim()).Length <= 0)
                {
                    DisplayAlert("Topup", "Please enter " + txtExtraReference.Placeholder, LanguageController.OK);
                    return false;
                }
            }
            return true;
        }

        private void SubmitTopup()
        {
            String number = txtNumber.Text.Trim();
            String productcode = m_Denom.Code;
            String amount = txtAmount.Text;
            String extrareference = txtExtraReference.Text == null ? "" : txtExtraReference.Text.Trim();

            if (amount == null)
            {
                amount = "0";
            }

            Decimal amt = VMSConvert.ConvertToDecimal(amount);

            m_Topup = new SSWebServiceSubmitTopup(number, productcode, amt, extrareference, "");
            // Both handlers are attached before Start so that the started and completed events are
            // received.
            m_Topup.OnCompleted += new SSWebServiceModule.Complete(Topup_OnCompleted);
            m_Topup.OnStarted += new SSWebServiceModule.Started(Topup_OnStarted);
            m_Topup.Start();
        }

        private void Topup_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
            cmdSubmit.IsEnabled = false;
        }

        private void Topup_OnCompleted()
        {
            ProgressDialog.Hide();
            cmdSubmit.IsEnabled = true;

            // On failure the page stays open with the button re-enabled, so the user can retry
            // after reading the service's Status text.
            if (!m_Topup.Successful)
            {
                DisplayAlert("Topup", m_Topup.Status, LanguageController.OK);
                return;
            }

            DisplayAlert("Topup", "Successfully submitted", LanguageController.OK);
           
            // Pops modal pages until the menu page is on top. It then pushes the history without
            // animation, filtered to IDD or handphone according to the denomination's operator.
            SSNavigationPage.PopModalPageToPage(Navigation, (x) => x == SSGlobal.MenuPage);
            frmTopupHistory form = new frmTopupHistory(m_Denom.Operator.IsIDD ? OperatorType.IDD : OperatorType.Handphone);
            Navigation.PushModalAsync(form, false);
        }

        private String GetDisplayNameForMessage()
        {
            if (m_Denom.IsPayment || m_Denom.IsOtherAmount)
            {
                return "RM" + txtAmount.Text.Trim();
            }
            else
            {
                return m_Denom.Name;
            }
        }
    }
}
