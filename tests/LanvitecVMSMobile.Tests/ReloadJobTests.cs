using System;
using System.Collections;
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
        /// <summary>Logs in and waits until the menu shows with its start-up pages closed.</summary>
        private static frmMenu2021 OpenMenu(string StrID, string StrPassword)
        {
            StartApp();
            LogIn(StrID, StrPassword);
            frmMenu2021 menu = WaitPage<frmMenu2021>();
            Assert.True(Host.RunUntil(() => Host.CurrentPage == menu && SSGlobal.SSResource.OperatorJSON.Length > 0, 15000));
            Host.RunUntilIdle();
            return menu;
        }

        /// <summary>Taps a list row as a finger would: the row becomes the selection, then ItemTapped.</summary>
        private static void TapRow(string StrList, Func<object, bool> match)
        {
            ListView list = Host.Find<ListView>(StrList);
            int index = list.ItemsSource.Cast<object>().ToList().FindIndex(i => match(i));
            Assert.True(index >= 0, "no such row in " + StrList);
            list.NotifyRowTapped(index);
            Host.RunUntilIdle();
        }

        /// <summary>Types into an Entry or into the app's viewEntry that wraps one.</summary>
        private static void TypeIn(string StrName, string StrText)
        {
            Host.Find<Element>(StrName).SetValue(Host.Find<Element>(StrName) is viewEntry ? viewEntry.TextProperty : Entry.TextProperty, StrText);
        }

        /// <summary>Taps a named view: its own button or tap gesture, else the first button inside it (viewButton).</summary>
        private static void Press(string StrName)
        {
            Element target = Host.Find<Element>(StrName);
            Host.Tap(target is ContentView ? Descendants(target).OfType<Button>().First() : target);
            Host.RunUntilIdle();
        }

        /// <summary>Answers the waiting dialog with a button's text or a prompt's text; returns its message.</summary>
        private static string AnswerWith(string StrText)
        {
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0), "no dialog on " + Host.CurrentPage);
            string StrMessage = Host.PendingAlerts[0].Message;
            Host.Answer(StrText);
            Host.RunUntilIdle();
            return StrMessage;
        }

        private static void TapImage(string StrFile)
        {
            Host.Tap(Descendants(Host.CurrentPage).OfType<Image>().First(i => i.Source is FileImageSource && ((FileImageSource)i.Source).File == StrFile));
            Host.RunUntilIdle();
        }

        /// <summary>Saves the stand-in's paired printer as frmBluetooth saves the one tapped (same keys), with a fresh printer file.</summary>
        private static void SavePrinter()
        {
            Host.PrinterFile = Path.Combine(Path.GetTempPath(), "vms-printer-" + Guid.NewGuid().ToString("N") + ".bin");
            SSSetting.SaveSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE, Host.PrinterName);
            SSSetting.SaveSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID, Host.PrinterAddress);
        }

        /// <summary>The bytes the printer received, once the receipt's last line (the footer) is in.</summary>
        private static byte[] Printed()
        {
            Assert.True(Host.RunUntil(() => File.Exists(Host.PrinterFile) && Text(File.ReadAllBytes(Host.PrinterFile)).Contains("Thank you very much!"), 15000), "nothing printed");
            Host.RunFor(200);
            return File.ReadAllBytes(Host.PrinterFile);
        }

        private static string Text(byte[] bytes)
        {
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        private static bool Holds(byte[] bytes, byte[] part)
        {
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
            TypeIn("txtNumber", "0171234567");
            Press("cmdSubmit");

            Assert.Equal("Are you sure you want to topup RM10 to 0171234567", AnswerWith("123456"));
            Assert.Equal("Successfully submitted", WaitAlert().Message);
            Assert.Equal(490.30m, Server.State.GetDealer("D1001").Balance);

            WaitPage<frmTopupHistory>();
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("LstRecord").ItemsSource.OfType<SSTopupHistory>().Any(t => t.IsItem)));
            TapRow("LstRecord", o => (o as SSTopupHistory)?.Number == "0171234567");
            WaitPage<frmFlexiDetail>();
            WaitAlert();
            Assert.Equal("In Progress", Value("NVStatus"));
            Assert.True(Host.RunUntil(() => Value("NVStatus") == "Successful", 10000));
            Assert.Equal("RM 10.00", Value("NVAmountRM"));
        }
    }
}
