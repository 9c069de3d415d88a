/*
 * A Xamarin.Forms page that shows one softpin denomination and lets the user pick a quantity from
 * 1 to 10. It confirms the purchase, asking for a 6-digit PIN when SSGlobal.HasPIN is set, and
 * then runs SSWebServiceSubmitSoftpin to buy. On success it lists the returned softpins and starts
 * a print chain. PrintSoftpin prints the item at m_IntCounter, and each printer completion calls
 * it again for the next item, asking before each one. Copy and share both use the same text built
 * from the returned list.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmSoftpinForm : SSContentPage
	{
		public frmSoftpinForm(SSOperatorDenom denom)
		{
			InitializeComponent();

			m_Denom = denom;
			DisplayProduct();
		}

        private void DisplayProduct()
        {
            imgLogo.Source = m_Denom.Image;
            lblCompany.Text = m_Denom.OperatorName;
            lblName.Text = m_Denom.Name;
            lblAdditionalInfo.Text = m_Denom.AdditionalInfo;
            // The extra-info label is hidden when its text is empty or only whitespace.
            lblAdditionalInfo.IsVisible = lblAdditionalInfo.Text.Trim().Length > 0;
            lblTNC.Text = m_Denom.Operator.SoftpinTNC;
            viewTop.Title = m_Denom.OperatorName;
        }

        /// <summary>
        /// The quantity sent with the purchase; the minus and plus handlers keep it between 1 and
        /// 10.
        /// </summary>
        public int m_IntQuantity = 1;
        SSOperatorDenom m_Denom;
        /// <summary>
        /// The PIN typed at confirmation; it stays empty when no PIN is required.
        /// </summary>
        string m_StrPIN = "";

        private void cmdMinus_Clicked(object sender, EventArgs e)
        {
            if (m_IntQuantity <= 1)
            {
                return;
            }

            m_IntQuantity--;
            lblQuantity.Text = m_IntQuantity.ToString();
        }

        private void cmdPlus_Clicked(object sender, EventArgs e)
        {
            if (m_IntQuantity >= 10)
            {
                return;
            }

            m_IntQuantity++;
            lblQuantity.Text = m_IntQuantity.ToString();
        }

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // After a successful purchase this page refuses to submit again; the product has to be
            // opened anew.
            if (m_IsPurchased)
            {
                await DisplayAlert("Softpin", "Already submitted, please select product again", "OK");
                return;
            }

            bool blnResponse = false;

            if (SSGlobal.HasPIN)
            {
                // DisplayPromptAsync returns null when "No" is pressed, so null means cancel. The
                // prompt caps input at 6 characters, but shorter input is still accepted there.
                m_StrPIN = await DisplayPromptAsync("Softpin", "Are you sure you want to purchase?", "Yes", "No", "Enter PIN", 6, Keyboard.Numeric);
                blnResponse = m_StrPIN != null;

                if (blnResponse)
                {
                    // For example, "1234" has length 4, so an alert is shown and nothing is
                    // submitted.
                    if ((m_StrPIN??"").Length != 6)
                    {
                        await DisplayAlert("Softpin", "PIN must be 6 digits", "OK");
                        return;
                    }
                }
            }
            else
            {
                blnResponse = await DisplayAlert("Softpin", "Are you sure you want to purchase?", "Yes", "No");
            }

            if (!blnResponse)
            {
                return;
            }

            // Submit is disabled before the request starts so another tap cannot start a second
            // purchase.
            cmdSubmit.IsEnabled = false;
            SubmitTopup();
        }

        SSWebServiceSubmitSoftpin m_Softpin;

        private void SubmitTopup()
        {
            // The service object is kept in a field because the completion handler, printing, copy
            // and share all read its ListSoftpin, Successful and Status.
            m_Softpin = new SSWebServiceSubmitSoftpin(m_Denom, m_IntQuantity, m_StrPIN);
            m_Softpin.OnCompleted += Softpin_OnCompleted;
            m_Softpin.OnStarted += Softpin_OnStarted;
            m_Softpin.Start();
        }

        private void Softpin_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Softpin_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure the service's Status text is shown and the page stays unpurchased.
            if (!m_Softpin.Successful)
            {
                DisplayAlert("Softpin", m_Softpin.Status, LanguageController.OK);
                return;
            }

            m_IsPurchased = true;
            layoutPrint.IsVisible = true;
            cmdSubmit.IsEnabled = true;
            listSoftpin.IsVisible = true;

            listSoftpin.ItemsSource = m_Softpin.ListSoftpin;
            // Starts the print chain at m_IntCounter, which is 0 after a first purchase.
            PrintSoftpin();
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e) 
        {
            if (e.Item == null)
            {
                return;
            }

            SSSoftpin softpin = (SSSoftpin)e.Item;

            if (softpin == null)
            {
                return;
            }

            // A pin starting with "http" in any case, which also covers https, is opened through
            // Launcher; other pins do nothing when tapped.
            if (softpin.Pin.ToUpper().StartsWith("HTTP"))
            {
                Launcher.OpenAsync(softpin.Pin);
            }

            ((ListView)sender).SelectedItem = null;
        }

        private void cmdPrint_Clicked(object sender, EventArgs e)
        {
            if (m_IsPrinting)
            {
                DisplayAlert ("Softpin", "Printing in progress..", "OK");
                return;
            }
            // Resets the counter so the Print button restarts the chain from the first softpin.
            m_IntCounter = 0;
            PrintSoftpin ();
        }

        int m_IntCounter = 0;
        bool m_IsPurchased = false;
        bool m_IsPrinting = false;

        private async void PrintSoftpin()
        {
            // The chain ends when the counter reaches the count. With 3 softpins it prints indexes
            // 0, 1 and 2, then stops at 3.
            if (m_IntCounter >= m_Softpin.ListSoftpin.Count)
            {
                return;
            }

            // The prompt shows a 1-based position, such as "(2/3)" when the counter is 1. Choosing
            // cancel ends the chain.
            if (!await DisplayAlert ("Print Softpin", "Do you want to print this softpin (" + (m_IntCounter + 1) + "/"+ m_Softpin.ListSoftpin.Count +")?", LanguageController.OK, LanguageController.Cancel))
            {
                return;
            }

            // The post-increment moves the counter forward before printing, so the completion
            // callback picks the next softpin.
            SSSoftpin softpin = m_Softpin.ListSoftpin [m_IntCounter++];
            softpin.Code = m_Denom.OperatorCode;
            softpin.OperatorName = m_Denom.OperatorName;

            m_IsPrinting = true;

            try{
                VMSReceiptSoftpin bill = new VMSReceiptSoftpin (softpin);
                bill.OnPrintingCompleted += Bill_OnPrintingCompleted;
                bill.Render ();
                bill.Print ();
            }catch(Exception ex){
                // If rendering or printing throws, the flag is cleared and the chain stops.
                m_IsPrinting = false;
                await DisplayAlert ("Print Softpin", ex.Message, LanguageController.OK);
            }
        }

        private void Bill_OnPrintingCompleted ()
        {
            // Runs on the main thread because PrintSoftpin shows dialogs and changes page state.
            Device.BeginInvokeOnMainThread (() => {
                PrintSoftpin ();
                // PrintSoftpin returns at its first awaited dialog, so this clears the flag while
                // the user is being asked. The flag is set again only if they accept.
                m_IsPrinting = false;
            });
        }

        private void cmdCopy_Clicked(object sender, EventArgs e)
        {
            SSClipboard.CopyToClipboard(this, GetSoftpinInfoToShare());
        }

        private void cmdShare_Clicked(object sender, EventArgs e)
        {
            SSSharing.ShareText(GetSoftpinInfoToShare());
        }

        private string GetSoftpinInfoToShare()
        {
            string strInfo = "";

            for(int intCounter = 0; intCounter < m_Softpin.ListSoftpin.Count; intCounter++)
            {
                if (strInfo.Length > 0)
                {
                    strInfo += "\n------------------\n";
                }

                strInfo += $"Softpin: {m_Softpin.ListSoftpin[intCounter].OperatorName}";
                strInfo += $"\nDenom: {m_Softpin.ListSoftpin[intCounter].Name}";
                strInfo += $"\nPIN: {m_Softpin.ListSoftpin[intCounter].Pin}";
                strInfo += $"\nSerial: {m_Softpin.ListSoftpin[intCounter].Serial}";

                // A bonus block is added only when Pin2 is not blank. Entries are separated by a
                // dashed line.
                if (m_Softpin.ListSoftpin[intCounter].Pin2.Trim().Length > 0)
                {
                    strInfo += $"\n\nBonus";
                    strInfo += $"\nDenom: {m_Softpin.ListSoftpin[intCounter].Name2}";
                    strInfo += $"\nPIN: {m_Softpin.ListSoftpin[intCounter].Pin2}";
                    strInfo += $"\nSerial: {m_Softpin.ListSoftpin[intCounter].Serial2}";
                }
            }

            return strInfo;
        }
    }
}
