/*
 * Drives the reload jobs end to end. Each test starts from the menu, picks an operator and then a
 * denomination in two list pages through TapRow, and confirms with a PIN or a plain Yes. It then
 * checks the page texts and the dealer's balance in Server.State. Receipts go to Host.PrinterFile:
 * Printed waits for a whole receipt and returns its bytes, and Text and Holds search those bytes
 * as ASCII. A printer must be saved with SavePrinter before a print goes out; otherwise the app
 * tells the user to set one up. The last test rebuilds the image from the QR raster the app makes
 * for printing and decodes it.
 */
using System;
using System.IO;
using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The reload jobs (flexi and IDD top-up, softpin, game PIN and voucher purchase, their
    /// histories) and their receipts, from the menu against the server stand-in and the stand-in
    /// Bluetooth printer.
    /// </summary>
    public class ReloadJobTests : AppSession
    {
        /// <summary>Taps a list row as a finger would: the row becomes the selection, then ItemTapped.</summary>
        private static void TapRow(string StrList, Func<object, bool> match)
        {
            ListView list = Host.Find<ListView>(StrList);
            // Rows are matched in ItemsSource order, so the index is the position the row tap
            // reports. FindIndex gives -1 when no row matches, which the assert turns into a named
            // failure.
            int index = list.ItemsSource.Cast<object>().ToList().FindIndex(i => match(i));
            Assert.True(index >= 0, "no such row in " + StrList);
            list.NotifyRowTapped(index);
            // RunUntilIdle lets the selection and tap handlers finish, including any page push,
            // before the caller goes on.
            Host.RunUntilIdle();
        }

        /// <summary>The bytes the printer received, once the receipt's last line (the footer) is in.</summary>
        private static byte[] Printed()
        {
            // Polls, up to the 15000 limit, until the file exists and its text holds the receipt's
            // last line. RunFor(200) then lets any bytes still being written arrive before the
            // file is read.
            Assert.True(Host.RunUntil(() => File.Exists(Host.PrinterFile) && Text(File.ReadAllBytes(Host.PrinterFile)).Contains("Thank you very much!"), 15000), "nothing printed");
            Host.RunFor(200);
            return File.ReadAllBytes(Host.PrinterFile);
        }

        private static string Text(byte[] bytes)
        {
            // ASCII decoding turns each byte above 0x7F into '?', so text searches see plain
            // characters only.
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        private static bool Holds(byte[] bytes, byte[] part)
        {
            // Both sides go through the same decoding, so a byte pattern such as a logo is found
            // by a substring search on the decoded text.
            return Text(bytes).Contains(Text(part));
        }

        private static string Value(string StrName)
        {
            return Host.Find<viewNameValue>(StrName).Value;
        }

        [Fact]
        public void FlexiTopupAsksForThePinChargesTheRateAndTheDetailFollowsItToSuccessful()
        {
            OpenMenu("D1001", "pass1234");
            Host.Tap("cmdFlexi");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "MAXIS");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "MAXIS10");
            Host.Type("txtNumber", "0171234567");
            Host.Tap("Submit");

            // D1001 has a PIN, so the confirmation is answered with it. The RM10 top-up leaves the
            // balance at 490.30.
            Assert.Equal("Are you sure you want to topup RM10 to 0171234567", WaitAlert("123456").Message);
            Assert.Equal("Successfully submitted", WaitAlert().Message);
            Assert.Equal(490.30m, Server.State.GetDealer("D1001").Balance);

            WaitPage<frmTopupHistory>();
            // History rows include entries that are not items, so the wait ends once a real record
            // is listed.
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("LstRecord").ItemsSource.OfType<SSTopupHistory>().Any(t => t.IsItem)));
            TapRow("LstRecord", o => (o as SSTopupHistory)?.Number == "0171234567");
            WaitPage<frmFlexiDetail>();
            // The detail page raises an alert on opening. After it the status reads In Progress,
            // and the page keeps updating until the server reports Successful, within the 10000
            // limit.
            WaitAlert();
            Assert.Equal("In Progress", Value("NVStatus"));
            Assert.True(Host.RunUntil(() => Value("NVStatus") == "Successful", 10000));
            Assert.Equal("RM 10.00", Value("NVAmountRM"));
        }
    
        [Fact]
        public void InternationalTopupOfADealerWithoutPinIsConfirmedAndListedAsInternational()
        {
            OpenMenu("D1020", "pass2020");
            Host.Tap("cmdIDD");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "INDOSAT");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "INDOSAT25K");
            Host.Type("txtNumber", "6281234567890");
            Host.Tap("Submit");

            // D1020 is confirmed with a plain Yes, and the amount is shown in the operator's
            // currency.
            Assert.Equal("Are you sure you want to topup IDR 25,000 to 6281234567890", WaitAlert("Yes").Message);
            Assert.Equal("Successfully submitted", WaitAlert().Message);
            frmTopupHistory history = WaitPage<frmTopupHistory>();
            // The history opened after an international top-up is titled for international records
            // and lists this one as international.
            Assert.Equal("Topup History (International)", history.Title);
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("LstRecord").ItemsSource.OfType<SSTopupHistory>().Any(t => t.IsItem && t.IsInternational)));
            Assert.Equal(6.67m, Server.State.GetDealer("D1020").Balance);
        }

        [Fact]
        public void TopupIsRefusedForAShortPinAWrongPinAndTooLowABalance()
        {
            OpenMenu("D1001", "pass1234");
            Host.Tap("cmdFlexi");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "DIGI");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Name == "Other Amount");
            Host.Type("txtNumber", "0161234567");
            // Other Amount lets any sum be typed, and 600 is more than the 500 balance checked
            // below.
            Host.Type("txtAmount", "600");

            Host.Tap("Submit");
            // Each Submit asks for the PIN again. Five digits fail the length check, six wrong
            // digits are refused as invalid, and the right PIN still fails on balance.
            WaitAlert("12345");
            Assert.Equal("PIN must be 6 digits", WaitAlert().Message);
            Host.Tap("Submit");
            WaitAlert("000000");
            Assert.Equal("Invalid PIN", WaitAlert().Message);
            Host.Tap("Submit");
            WaitAlert("123456");
            Assert.Equal("Insufficient balance", WaitAlert().Message);

            Assert.IsType<frmListFlexiDenom>(Host.CurrentPage);
            // None of the three refusals charges the dealer or leaves the denomination page.
            Assert.Equal(500m, Server.State.GetDealer("D1001").Balance);
        }

        [Fact]
        public void TopupHistoryPagesOlderRecordsUntilAnEmptyPageAndAFailedRecordIsNotPolled()
        {
            OpenMenu("D1021", "pass2121");
            Host.Tap("cmdFlexi");
            WaitPage<frmListFlexi>();
            Host.Tap("imgHistory");
            WaitPage<frmTopupHistory>();
            ListView list = Host.Find<ListView>("LstRecord");
            Func<System.Collections.Generic.List<SSTopupHistory>> records = () => list.ItemsSource.OfType<SSTopupHistory>().Where(t => t.IsItem).ToList();
            // D1021's first page holds ten records, starting with 0161110012.
            Assert.True(Host.RunUntil(() => records().Count == 10));
            Assert.Equal("0161110012", records()[0].Number);

            // Showing the last row fetches the next page: two more records, the last being
            // 0171110001.
            Host.Show();
            Assert.True(Host.RunUntil(() => records().Count == 12));
            Assert.Equal("0171110001", records().Last().Number);
            // Two more fetches come back empty and add nothing; each RunFor gives its fetch time
            // to land.
            Host.Show();
            Host.RunFor(500);
            Host.Show();
            Host.RunFor(500);
            Assert.Equal(12, records().Count);
            Assert.DoesNotContain(records(), t => t.IsInternational);

            TapRow("LstRecord", o => (o as SSTopupHistory)?.Number == "01711");
            WaitPage<frmFlexiDetail>();
            WaitAlert();
            // After 2500 of run time the failed record still shows Failed with the server's error.
            Host.RunFor(2500);
            Assert.Equal("Failed", Value("NVStatus"));
            Assert.Equal("Invalid number 01711", Value("NVError"));
        }

        [Fact]
        public void SoftpinPurchaseShowsThePinsAndCopiesSharesAndPrintsThem()
        {
            OpenMenu("D1001", "pass1234");
            SavePrinter();
            Host.Tap("cmdSoftpin");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "CELCOMPIN");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "CELCOMPIN10");
            WaitPage<frmSoftpinForm>();
            // The quantity's increase control is the last sibling of lblQuantity that has a
            // gesture recognizer, and one tap makes the quantity 2.
            Host.Tap(Host.Find<Label>("lblQuantity").Parent.LogicalChildren.OfType<View>().Last(v => v.GestureRecognizers.Count > 0));
            Assert.Equal("2", Host.Find<Label>("lblQuantity").Text);
            Host.Tap("cmdSubmit");
            // Once the purchase is confirmed with D1001's PIN, two pins are bought and the balance
            // becomes 480.80.
            Assert.Equal("Are you sure you want to purchase?", WaitAlert("123456").Message);

            // After buying, the app offers to print each pin in turn: OK prints the first, and
            // Cancel below skips the second.
            Assert.Equal("Do you want to print this softpin (1/2)?", WaitAlert("OK").Message);
            System.Collections.Generic.List<SSSoftpin> pins = Host.Find<ListView>("listSoftpin").ItemsSource.Cast<SSSoftpin>().ToList();
            Assert.Equal(2, pins.Count);
            Assert.Equal(480.80m, Server.State.GetDealer("D1001").Balance);
            byte[] printed = Printed();
            // The receipt prints the first pin in four groups of four characters, so a pin
            // 1234567890123456 prints as 1234 5678 9012 3456.
            Assert.Contains(string.Join(" ", Enumerable.Range(0, 4).Select(i => pins[0].Pin.Substring(i * 4, 4))), Text(printed));
            Assert.Contains(" Serial : " + pins[0].Serial, Text(printed));
            Assert.Equal("Do you want to print this softpin (2/2)?", WaitAlert("Cancel").Message);

            // The copy and share taps act on pins[1]: the clipboard gets its PIN line, and the
            // share gets its Serial line.
            Host.Tap("copy.png");
            Host.RunUntilIdle();
            Assert.Contains("PIN: " + pins[1].Pin, Host.ClipboardText);
            Host.Tap("share.png");
            Host.RunUntilIdle();
            Assert.Contains("Serial: " + pins[1].Serial, Host.Shared.Last());
        }

        [Fact]
        public void GamePinAndVoucherAreBoughtFromTheirTilesAndAVoucherPinOpensItsAddress()
        {
            OpenMenu("D1021", "pass2121");
            Host.Tap("cmdGamePin");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "GARENA");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "GARENA10");
            WaitPage<frmSoftpinForm>();
            Host.Tap("cmdSubmit");
            WaitAlert("Yes");
            WaitAlert("OK");
            // With no saved printer, OK on the print offer ends in this message, and the one pin
            // bought stays listed.
            Assert.Equal("Printer is not setup. Please go to app setup to select printer.", WaitAlert().Message);
            Assert.Single(Host.Find<ListView>("listSoftpin").ItemsSource.Cast<SSSoftpin>());

            // Three backs lead from the softpin form through the two list pages to the menu.
            Host.Tap("imgBack");
            Host.Tap("imgBack");
            Host.Tap("imgBack");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdDigitalVoucher");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "GIFTV");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "GIFTV20");
            WaitPage<frmSoftpinForm>();
            Host.Tap("cmdSubmit");
            WaitAlert("Yes");
            // Cancel skips printing the voucher.
            WaitAlert("Cancel");
            SSSoftpin voucher = Host.Find<ListView>("listSoftpin").ItemsSource.Cast<SSSoftpin>().Single();
            // A voucher's pin is a redeem address, and tapping its row opens that address.
            Assert.StartsWith("https://voucher.portal.example/redeem/", voucher.Pin);
            TapRow("listSoftpin", o => o == voucher);
            Assert.Equal(voucher.Pin, Host.Opened.Last());
            // D1021 pays 9.50 for the game PIN and 19.60 for the voucher, both taken from a
            // balance of 200.
            Assert.Equal(200m - 9.50m - 19.60m, Server.State.GetDealer("D1021").Balance);
        }

        [Fact]
        public void SoftpinHistoryDetailShowsThePinSerialAndQRAndPrintsWithoutLogoAndFooterWhenSwitchedOff()
        {
            OpenMenu("D1021", "pass2121");
            SavePrinter();
            // Switching these settings off drops the logo and the branding announcement from the
            // receipts printed below.
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO = false;
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_FOOTER = false;
            Host.Tap("cmdSoftpin");
            WaitPage<frmListFlexi>();
            Host.Tap("imgHistory");
            WaitPage<frmSoftpinHistory>();
            // The history holds two softpin records.
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("LstRecord").ItemsSource.OfType<SSSoftpin>().Count(s => s.IsItem) == 2));
            Host.Show();
            Host.RunUntilIdle();
            Host.Tap("Print@1");
            WaitAlert("OK");
            // The serial GIFTV000502 shows which record Print@1 sent to the printer.
            Assert.Contains(" Serial : GIFTV000502", Text(Printed()));
            SavePrinter();
            TapRow("LstRecord", o => (o as SSSoftpin)?.Code == "GIFTV");

            WaitPage<frmSoftpinDetail>();
            string StrPin = Value("NVNumber");
            Assert.StartsWith("https://voucher.portal.example/redeem/", StrPin);
            Assert.Equal("GIFTV000502", Value("NVSerial"));
            // ReadQR decodes the detail page's QR image, which must hold the pin.
            Assert.Equal(StrPin, Host.ReadQR((StreamImageSource)Host.Find<Image>("imgQR").Source));
            Host.Tap("cmdCopyPin");
            Assert.Equal(StrPin, Host.ClipboardText);

            Host.Tap("print.png");
            WaitAlert("OK");
            byte[] printed = Printed();
            Assert.Contains(" Serial : GIFTV000502", Text(printed));
            // With the switches off, neither the company logo bytes nor the branding announcement
            // reach the printer.
            Assert.False(Holds(printed, StaticContent.LogoData("SAMPLECO")));
            Assert.DoesNotContain(Server.State.Branding.ReceiptAnnouncement, Text(printed));
        }

        [Fact]
        public void AdvertNamingAProductOpensItsDenominations()
        {
            OpenMenu("D1001", "pass1234");

            // The advert names a product, so tapping it skips the operator list and opens a
            // denomination list holding only TUNEPIN5.
            Host.Tap("tunetalk_ad.png");

            WaitPage<frmListFlexiDenom>();
            Assert.Equal("Tune Talk", Host.Find<viewContentTop>("viewTop").Title);
            Assert.Equal("TUNEPIN5", Host.Find<ListView>("listOperator").ItemsSource.Cast<SSOperatorDenom>().Single().Code);
        }

        [Fact]
        public void TopupReceiptAsksForAPrinterUntilOneIsSavedThenPrintsWithLogoAndFooter()
        {
            OpenMenu("D1021", "pass2121");
            Host.Tap("cmdFlexi");
            WaitPage<frmListFlexi>();
            Host.Tap("imgHistory");
            WaitPage<frmTopupHistory>();
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("LstRecord").ItemsSource.OfType<SSTopupHistory>().Any()));
            TapRow("LstRecord", o => (o as SSTopupHistory)?.Number == "0171110011");
            WaitPage<frmFlexiDetail>();
            WaitAlert();

            Host.Tap("print.png");
            WaitAlert("OK");
            // Printing before a printer is saved ends in this message.
            Assert.Equal("Printer is not setup. Please go to app setup to select printer.", WaitAlert().Message);

            SavePrinter();
            Host.Tap("print.png");
            WaitAlert("OK");
            byte[] printed = Printed();
            Assert.Contains("Flexi Receipt", Text(printed));
            Assert.Contains("0171110011", Text(printed));
            // The amount line ends with CR LF in the receipt bytes.
            Assert.Contains("Amount: RM 10\r\n", Text(printed));
            // Here the receipt carries the company logo, the operator's logo and the branding
            // announcement.
            Assert.True(Holds(printed, StaticContent.LogoData("SAMPLECO")));
            Assert.True(Holds(printed, StaticContent.LogoData("MAXIS")));
            Assert.Contains(Server.State.Branding.ReceiptAnnouncement, Text(printed));
        }
    
        [Fact]
        public void QRForAReceiptIsItsCodeAsEscStarRasterLinesAfterTheLeftPadding()
        {
            StartApp();
            const string StrUrl = "https://www.vms-portal.example/vms/integration/callback_checkstatus.aspx?type=BILL&id=42";

            // The app's VMSInterfaceQRCode builds the QR as printer bytes for a code 200 by 200 in
            // size.
            byte[] raster = DependencyService.Get<VMSInterfaceQRCode>().GetQRPrinterImage(BarcodeFormat.QR, StrUrl, new Size(200, 200), 100).ToArray();

            // The raster opens with a fixed five-byte prefix, and everything after it is lines,
            // each a band of image rows.
            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1B, 0x33, 24 }, raster.Take(5).ToArray());
            // Each line begins with five header bytes whose last two give its width in dots, low
            // byte first. It then has three bytes per dot and one closing byte. With 96 blank dots
            // before the code's 200, dots is 296 and line is 5 + 888 + 1 = 894.
            int dots = raster[8] | raster[9] << 8, line = 5 + dots * 3 + 1, padding = 96;
            Assert.Equal(200 + padding, dots);
            // Everything after the prefix is whole lines of 24 rows each, so 200 rows take nine
            // lines, the last one only partly used.
            Assert.Equal(0, (raster.Length - 5) % line);
            byte[] gray = new byte[200 * 200];
            for (int y = 0; y < 200; y++)
            {
                for (int x = 0; x < 200; x++)
                {
                    // Pixel (x, y) lies in line y / 24, at dot 96 + x, in byte (y % 24) / 8 of
                    // that dot's three, at bit 7 - y % 8. For y = 30 and x = 10 that is index 5 +
                    // 894 + 5 + 318 + 0 = 1222, bit 1.
                    byte slice = raster[5 + (y / 24) * line + 5 + (padding + x) * 3 + (y % 24) / 8];
                    // A set bit is a black dot, so it becomes 0 in the grayscale image, and a
                    // clear bit becomes 255.
                    gray[y * 200 + x] = (byte)((slice >> (7 - y % 8) & 1) == 1 ? 0 : 255);
                }
            }
            ZXing.LuminanceSource luminance = new ZXing.RGBLuminanceSource(gray, 200, 200, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
            // Decoding the rebuilt image with ZXing must give back the URL, which checks the
            // layout and the bits together.
            Assert.Equal(StrUrl, new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(luminance))).Text);
        }
    }
}
