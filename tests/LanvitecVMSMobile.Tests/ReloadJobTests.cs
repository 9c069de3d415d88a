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
            Host.Output = Console.Out; // DEBUG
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

        [Fact]
        public void FlexiTopupAsksForThePinChargesTheRateAndEndsSuccessful()
        {
            OpenMenu("D1001", "pass1234");
            Host.Tap("cmdFlexi");
            WaitPage<frmListFlexi>();
            TapRow("listOperator", o => ((SSOperator)o).Code == "MAXIS");
            WaitPage<frmListFlexiDenom>();
            TapRow("listOperator", o => ((SSOperatorDenom)o).Code == "MAXIS10");
            TypeIn("txtNumber", "0171234567");
            Press("cmdSubmit");

            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0));
            Host.Answer("123456");
            Assert.Equal("Successfully submitted", WaitAlert().Message);

            WaitPage<frmTopupHistory>();
            Assert.Equal(490.30m, Server.State.GetDealer("D1001").Balance);
        }
    }
}
