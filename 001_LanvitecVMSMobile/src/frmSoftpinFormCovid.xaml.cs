/*
 * Sells a single softpin product, but only to a user whose postcode is in a coverage list
 * downloaded the first time the page appears. Typing a postcode hides Submit, and a
 * case-insensitive match with the list shows it again. Submit asks for confirmation and then
 * starts a web-service request that reports through started and completed events. On success, the
 * first returned softpin is shown and can be printed, while copy and share put every returned
 * softpin into text. Two flags stop a second purchase after success and stop a new print from
 * starting while one is still running.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSoftpinFormCovid : SSContentPage
    {
        SSOperatorDenom m_Denom;
        SSWebServiceSubmitSoftpinBRASAREN m_Softpin;
        /// <summary>
        /// Stays null until LoadPostcode parses the downloaded JSON, and cmdCheckPostcode_Clicked
        /// checks for that null.
        /// </summary>
        SSATXPostcode m_BRASARENPostcode;
        /// <summary>
        /// Set only after a successful purchase and never cleared here, so later submits on this
        /// page are refused.
        /// </summary>
        bool m_IsPurchased = false;
        /// <summary>
        /// True from the start of rendering until the printer's completion callback runs or an
        /// exception is caught.
        /// </summary>
        bool m_IsPrinting = false;

        public frmSoftpinFormCovid(SSOperatorDenom denom)
        {
            InitializeComponent();

            m_Denom = denom;
            DisplayProduct();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            LoadPostcode();
        }

        void txtPostcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit hides Submit, so a changed postcode has to be checked again.
            cmdSubmit.IsVisible = false;
            // Enabled only when the trimmed text is exactly five characters, so " 12345 " enables
            // the button and "1234" does not.
            cmdCheckPostcode.IsEnabled = txtPostcode.Text.Trim().Length == 5;
        }

        void cmdCheckPostcode_Clicked(object sender, EventArgs e)
        {
            string StrPostcode = txtPostcode.Text;
            if (m_BRASARENPostcode == null)
            {
                DisplayAlert("Postcode", "Failed to load preset postcode, please quit this form and try again", LanguageController.OK);
                return;
            }
            // Find returns null when no entry equals the typed text, ignoring case; the untrimmed
            // text is compared.
            if (m_BRASARENPostcode.postcodes.Find(p => String.Compare(p, StrPostcode, true) == 0) == null)
            {
                DisplayAlert(Title, "Your postcode is not in the coverage area", LanguageController.OK);
            }
            else
            {
                DisplayAlert(Title, "Yes! You are in the coverage area.", LanguageController.OK);
                cmdSubmit.IsVisible = true;
                // Stays disabled until the text changes again, because the TextChanged handler
                // re-evaluates it.
                cmdCheckPostcode.IsEnabled = false;
            }
        }

        async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            if (m_IsPurchased)
            {
                await DisplayAlert("Softpin", "Already submitted, please select product again", "OK");
                return;
            }

            if (await DisplayAlert("Softpin", "Are you sure you want to purchase " + m_Denom.OperatorName + " " + m_Denom.Name + "?", "Yes", "No"))
            {
                // Disabled while the request runs so a second tap cannot start another purchase.
                cmdSubmit.IsEnabled = false;
                SubmitTopup();
            }
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }

        void cmdPrint_Clicked(object sender, EventArgs e)
        {
            if (m_IsPrinting)
            {
                DisplayAlert("Softpin", "Printing in progress..", "OK");
                return;
            }

            PrintSoftpin();
        }

        void cmdCopy_Clicked(object sender, EventArgs e)
        {
            SSClipboard.CopyToClipboard(this, GetSoftpinInfoToShare());
        }

        void cmdShare_Clicked(object sender, EventArgs e)
        {
            SSSharing.ShareText(GetSoftpinInfoToShare());
        }

        /// <summary>
        /// Puts a separator only between entries, so two softpins produce one separator line; the
        /// expiry is written as year, abbreviated month and day.
        /// </summary>
        string GetSoftpinInfoToShare()
        {
            string StrToShare = "";
            for (int i = 0; i < m_Softpin.ListSoftpin.Count; i++)
            {
                if (StrToShare.Length > 0) StrToShare += "\n------------------\n";
                StrToShare += "Softpin: " + m_Softpin.ListSoftpin[i].OperatorName;
                StrToShare += "\nDenom: " + m_Softpin.ListSoftpin[i].Name;
                StrToShare += "\nPIN: " + m_Softpin.ListSoftpin[i].Pin;
                StrToShare += "\nSerial: " + m_Softpin.ListSoftpin[i].Serial;
                StrToShare += "\nExpiry: " + m_Softpin.ListSoftpin[i].Expiry.ToString("yyyy-MMM-dd");
                StrToShare += "\nBooking URL: https://booking.sample-lab.example/payhub";
			}
            return StrToShare;
        }

        void DisplayProduct()
        {
            imgLogo.Source = m_Denom.Image;
            lblCompany.Text = m_Denom.OperatorName;
            lblName.Text = m_Denom.Name;
            lblAdditionalInfo.Text = m_Denom.AdditionalInfo;
            // The label is hidden when the extra info is only whitespace.
            lblAdditionalInfo.IsVisible = (lblAdditionalInfo.Text.Trim().Length > 0);
        }

        /// <summary>
        /// The download is synchronous, and any download or parse failure leaves the postcode list
        /// null and shows an alert.
        /// </summary>
        void LoadPostcode()
        {
            SSWebClient WebClient = new SSWebClient();
            try
            {
                string StrJson = WebClient.DownloadString("https://api.sample-lab.example/api/actions?action=postcodes");
                m_BRASARENPostcode = JsonConvert.DeserializeObject<SSATXPostcode>(StrJson);
            }
            catch
            {
                DisplayAlert("Postcode", "Failed to load preset postcode, please quit this form and try again", LanguageController.OK);
            }
        }

        void SubmitTopup()
        {
            m_Softpin = new SSWebServiceSubmitSoftpinBRASAREN(m_Denom);
            // The handlers are attached before Start so that neither event is missed.
            m_Softpin.OnCompleted += Softpin_OnCompleted;
            m_Softpin.OnStarted += Softpin_OnStarted;
            m_Softpin.Start();
        }

        void Softpin_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        /// <summary>
        /// A failed request shows the service status and leaves m_IsPurchased false.
        /// </summary>
        void Softpin_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_Softpin.Successful)
            {
                DisplayAlert("Softpin", m_Softpin.Status, LanguageController.OK);
                return;
            }

            m_IsPurchased = true;
            layoutPrint.IsVisible = true;
            cmdSubmit.IsEnabled = true;
            // Only the first softpin fills the PIN panel, and printing is offered at once.
            if (m_Softpin.ListSoftpin.Count > 0)
            {
                pnlPIN.IsVisible = true;
                NVPin.Value = m_Softpin.ListSoftpin[0].Pin;
                NVSerial.Value = m_Softpin.ListSoftpin[0].Serial;
                NVExpiry.Value = m_Softpin.ListSoftpin[0].Expiry.ToString(SSFormat.FORMAT_DATE);
                PrintSoftpin();
            }
        }

        /// <summary>
        /// Prints only the first softpin, after the user confirms, and does nothing when the list
        /// is empty.
        /// </summary>
        async void PrintSoftpin()
        {
            if (m_Softpin.ListSoftpin.Count == 0)
                return;
            if (!await DisplayAlert("Print Softpin", "Do you want to print this softpin?", LanguageController.OK, LanguageController.Cancel))
                return;

            SSSoftpin Softpin = m_Softpin.ListSoftpin[0];
            // The operator code and name are copied from the chosen denomination onto the softpin
            // before the receipt is built from it.
            Softpin.Code = m_Denom.OperatorCode;
            Softpin.OperatorName = m_Denom.OperatorName;

            m_IsPrinting = true;
            try
            {
                VMSReceiptSoftpinBRASAREN Bill = new VMSReceiptSoftpinBRASAREN(Softpin);
                Bill.OnPrintingCompleted += Bill_OnPrintingCompleted;
                Bill.Render();
                Bill.Print();
            }
            catch (Exception ex)
            {
                // Clears the flag here because no completion callback follows a failed render or
                // print.
                m_IsPrinting = false;
                await DisplayAlert("Print Softpin", ex.Message, LanguageController.OK);
            }
        }

        void Bill_OnPrintingCompleted()
        {
            // The callback's thread is not known here, so the flag is cleared on the main thread,
            // where cmdPrint_Clicked reads it.
            Device.BeginInvokeOnMainThread(() => { m_IsPrinting = false; });
        }
    }
}
