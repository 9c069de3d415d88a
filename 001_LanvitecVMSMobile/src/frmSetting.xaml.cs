/*
 * Settings screen that mirrors four receipt and display flags held in SSSetting onto checkboxes,
 * writes each change straight back, and opens other pages from its buttons. OnAppearing copies the
 * stored values in. A checkbox's own CheckedChanged event, or a tap on its row, then calls the
 * matching Save method, which copies that checkbox state out. The update-product, Bluetooth,
 * area-selection and PIN pages are pushed modally, while the two-factor introduction is pushed
 * onto the navigation stack.
 */
using Lanvitec.VMS.Mobile.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSetting : SSContentPage
    {
        SSWebService2FactorSetEnabled m_Web2factor;
        public frmSetting()
        {
            InitializeComponent();          

        }
        /// <summary>
        /// Runs each time the page is shown, so values changed elsewhere are picked up. Setting
        /// IsChecked here raises CheckedChanged when the value differs, and that handler only
        /// writes the same value back to SSSetting.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            chkPrintLogo.IsChecked = SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO;
            chkPrintQR.IsChecked = SSSetting.SETTING_RECEIPT_SHOULD_PRINT_QRCODE;
            chkPrintReceiptFooter.IsChecked = SSSetting.SETTING_RECEIPT_SHOULD_PRINT_FOOTER;
            chkShowPercentage.IsChecked = SSSetting.SETTING_SHOULD_SHOW_PERCENTAGE;
        }
        private void UpdateProduct_Clicked(object sender, EventArgs e)
        {
            GotoSplash();
        }
        private void Bluetooth_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmBluetooth());
        }
        private void UpdateLocation_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Forms.frmAreaSelection());
        }
        private void TwoFactor_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frm2FactorIntroduction());

        }
        private void PinControl_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmPinControl());
        }
        private void chkPrintLogo_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            SavePrintLogo();
        }

        /// <summary>
        /// Toggles the checkbox when its row is tapped. The assignment itself raises
        /// CheckedChanged, so the flag is saved by that handler and then once more here with the
        /// same value; the other rows below work the same way.
        /// </summary>
        private void chkPrintLogo_Tapped(object sender, EventArgs e)
        {
            chkPrintLogo.IsChecked = !chkPrintLogo.IsChecked;
            SavePrintLogo();
        }
        private void chkPrintQR_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            SavePrintQR();
        }

        private void chkPrintQR_Tapped(object sender, EventArgs e)
        {
            chkPrintQR.IsChecked = !chkPrintQR.IsChecked;
            SavePrintQR();
        }
        private void chkPrintReceiptFooter_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            SavePrintReceiptFooter();
        }

        private void chkPrintReceiptFooter_Tapped(object sender, EventArgs e)
        {
            chkPrintReceiptFooter.IsChecked = !chkPrintReceiptFooter.IsChecked;
            SavePrintReceiptFooter();
        }
        private void chkShowPercentage_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            SaveShowPercentage();
        }

        private void chkShowPercentage_Tapped(object sender, EventArgs e)
        {
            chkShowPercentage.IsChecked = !chkShowPercentage.IsChecked;
            SaveShowPercentage();
        }
        /// <summary>
        /// Opens the splash page modally with true as its argument; the update-product button
        /// routes here.
        /// </summary>
        private void GotoSplash()
        {
            Navigation.PushModalAsync(new frmSplash(true));
        }
        /// <summary>
        /// Each Save method copies one checkbox state into its SSSetting flag, the same flag
        /// OnAppearing reads back.
        /// </summary>
        void SavePrintLogo()
        {
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO = chkPrintLogo.IsChecked;
        }
        void SavePrintQR()
        {
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_QRCODE = chkPrintQR.IsChecked;
        }
        void SavePrintReceiptFooter()
        {
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_FOOTER = chkPrintReceiptFooter.IsChecked;
        }
        void SaveShowPercentage()
        {
            SSSetting.SETTING_SHOULD_SHOW_PERCENTAGE = chkShowPercentage.IsChecked;
        }
        /// <summary>
        /// Shows a loading dialog with the localized loading text; Web2factor_OnCompleted hides it
        /// again.
        /// </summary>
        private void Web2factor_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }
        private void Web2factor_OnCompleted()
        {
            ProgressDialog.Hide();
        }

    }
}
