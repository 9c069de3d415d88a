/*
 * Shows one purchased softpin and lets the user copy, share, open or print it. The constructor
 * stores the given softpin and then fills the page through LoadInfo, so every handler later reads
 * that same stored record. Copy and share both send the text built by GetShareText, while copy-PIN
 * sends only the primary PIN. Printing asks for confirmation, builds a receipt (a different
 * receipt type for code COV), renders and prints it, and shows any exception message in an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using ZXing;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSoftpinDetail : SSContentPage 
    {
        /// <summary>
        /// The record on display; assigned once in the constructor and read by every handler.
        /// </summary>
        SSSoftpin Softpin;

        public frmSoftpinDetail(SSSoftpin History)
        {
            InitializeComponent();
            // Must be set before LoadInfo runs, since LoadInfo reads it.
            Softpin = History;
            LoadInfo();
        }

        void cmdCopy_Clicked(System.Object sender, System.EventArgs e) 
        { 
            SSClipboard.CopyToClipboard(this, GetShareText());
        }

        void cmdCopyPin_Clicked(System.Object sender, System.EventArgs e) 
        { 
            SSClipboard.CopyToClipboard(this, Softpin.Pin);
        }

        void cmdShare_Clicked(System.Object sender, System.EventArgs e) 
        { 
            SSSharing.ShareText(GetShareText());
        }

        void PINCARD_tapped(System.Object sender, System.EventArgs e) 
        { 
            try
            { 
                // Hands the PIN text itself to the platform launcher as the address to open.
                Launcher.OpenAsync(Softpin.Pin);
            }
            catch
            { }
        }

        async void cmdPrint_Clicked(System.Object sender, System.EventArgs e) 
        {
            var confirm = await DisplayAlert("Print Receipt", "Do you want to print this receipt?", LanguageController.OK, LanguageController.Cancel);

            // On Cancel nothing is built or printed.
            if (!confirm)
                return;

            try
            { 
                VMSReceiptSoftpin Receipt = new VMSReceiptSoftpin(Softpin);

                // A "COV" code, in any case, swaps in the BRASAREN receipt. GetShareText makes the same
                // check to add the booking line, so keep the two in step.
                if (String.Compare(Softpin.Code, "COV", true) == 0)
                    Receipt = new VMSReceiptSoftpinBRASAREN(Softpin);

                Receipt.OnPrintingCompleted += Receipt_OnPrintingCompleted;

                // The completion handler is attached first, then Render is called before Print.
                Receipt.Render();
                Receipt.Print();
            }
            catch (Exception ex)
            { 
                await this.DisplayAlert("Print Receipt", ex.Message, LanguageController.OK);
            }
        }

        void Receipt_OnPrintingCompleted()
        { }

        void LoadInfo()
        {
            SSOperatorResource Op = new SSOperatorResource(OperatorType.Unknown);
            imgLogo.Source = Softpin.Image;
            lblName.Text = Op.GetNameByOperator(Softpin.Code);
            NVOrderDate.Value = Softpin.OrderDate.ToString(SSFormat.FORMAT_DATETIME);
            NVNumber.Value = Softpin.Pin;
            NVSerial.Value = Softpin.Serial;
            NVExpiry.Value = Softpin.Expiry.ToString(SSFormat.FORMAT_DATE);
            NVDenom.Value = Softpin.Name;
            // Amount is shown with an "RM " prefix before the converted currency string.
            NVAmount.Value = "RM " + VMSConvert.ConvertToCurrencyString(Softpin.Amount, true);

            // The test ignores case, so any PIN starting with "http" or "https" gets a 500 by 500
            // QR image; other PINs leave imgQR unset.
            if (Softpin.Pin.ToUpper().StartsWith("HTTP"))
                imgQR.Source = DependencyService.Get<VMSInterfaceQRCode>().GetQRCode(BarcodeFormat.QR, Softpin.Pin, new Size(500, 500));

            // A non-blank second PIN marks a bonus pin; only then is the second panel shown and
            // filled.
            if (Softpin.Pin2.Trim().Length > 0) 
            { 
                pnlFree.IsVisible = true;
                lblDenom2.Text = Softpin.Name2;
                NVNumber2.Value = Softpin.Pin2;
                NVSerial2.Value = Softpin.Serial2;
            }
        }

        string GetShareText()
        {
            // Each line is prefixed with a newline, so the result starts with one; expiry uses the
            // fixed pattern yyyy-MMM-dd rather than SSFormat.
            String Details = "";
            Details += "\nSoftpin: " + Softpin.OperatorName;
            Details += "\nDenom: " + Softpin.Name;
            Details += "\nPIN: " + Softpin.Pin;
            Details += "\nSerial: " + Softpin.Serial;
            Details += "\nExpiry: " + Softpin.Expiry.ToString("yyyy-MMM-dd");

            if (String.Compare(Softpin.Code, "COV", true) == 0)
                Details += "\nBooking URL: https://rtpcr.brasaren.my/payhub";

            // Same non-blank second-PIN test as LoadInfo, adding a bonus block after a blank line.
            if (Softpin.Pin2.Trim().Length > 0)
            {
                Details += "\n\nBonus";
                Details += "\nDenom: " + Softpin.Name2;
                Details += "\nPIN: " + Softpin.Pin2;
                Details += "\nSerial: " + Softpin.Serial2;
            }

            return Details;
        }
    }
}
