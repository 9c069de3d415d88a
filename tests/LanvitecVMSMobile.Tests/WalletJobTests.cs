using System;
using System.IO;
using System.Linq;
using System.Text;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The wallet and report jobs (bank-in, payment gateway, DuitNow QR, dealer transfer,
    /// transactions, sales reports), run from MainActivity against the server stand-in.
    /// </summary>
    public class WalletJobTests : AppSession
    {
        [Fact]
        public void BankInFromTheTopupSheetIsListedPendingApproval()
        {
            OpenMenu();
            Host.Tap("imgTopup");
            Assert.Equal("Select Topup Method", WaitSheet("Bank-In").Title);
            WaitPage<frmBankIn>();
            Assert.Equal(2, Host.Find<ListView>("lstBankIn").ItemsSource.Cast<object>().Count());

            ((IMenuItemController)Host.Find<ToolbarItem>("mnuNew")).Activate();
            WaitPage<frmBankInForm>();
            Host.Find<viewPicker>("cboBank").SelectedIndex = 1;
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter valid amount", WaitAlert().Message);

            Enter("txtAmount", "150.50");
            Enter("txtReference", "CIMB555");
            Enter("txtRemark", "Counter");
            Host.Tap("cmdSubmit");
            Assert.Equal("Are you sure?", WaitAlert(true).Message);
            Assert.Equal("Completed", WaitAlert().Message);
            WaitPage<frmBankIn>();

            TapRow("lstBankIn", 0);
            WaitPage<frmBankInResult>();
            Assert.Equal("Pending Approval", Host.Find<viewNameValue>("nvStatus").Value);
            Assert.Equal("CIMB Bank (Bank-In)", Host.Find<viewNameValue>("nvPaymentMethod").Value);
            Assert.Equal("CIMB555", Host.Find<viewNameValue>("nvReference").Value);
            Assert.Equal(500m, Server.State.GetDealer("D1001").Balance);
        }

        /// <summary>
        /// Opens the menu of D1001 once the lists have loaded (the splash has closed).
        /// </summary>
        private static frmMenu2021 OpenMenu()
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.RunUntil(() => Host.CurrentPage is frmSplash, 2000);
            return WaitPage<frmMenu2021>();
        }

        private static frmAccount OpenAccount()
        {
            OpenMenu();
            Host.Tap("cmdAccount");
            return WaitPage<frmAccount>();
        }

        /// <summary>Answers the action sheet with one of its buttons once it shows.</summary>
        private static HostAlert WaitSheet(string StrButton)
        {
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0, 15000), "no action sheet on " + Host.CurrentPage);
            HostAlert sheet = Host.PendingAlerts[0];
            sheet.Answer(StrButton);
            Host.RunUntilIdle();
            return sheet;
        }

        /// <summary>Types into a viewEntry; its Text takes the entry's text when the focus leaves it.</summary>
        private static void Enter(string StrName, string StrText)
        {
            Host.Find<viewEntry>(StrName).Text = StrText;
        }

        private static void TapTile(string StrText)
        {
            Host.Tap(Descendants(Host.CurrentPage).OfType<ViewIconButtonUpDown>().First(v => v.Text == StrText));
        }

        /// <summary>Taps a row of a list as the list view's renderer reports it.</summary>
        private static void TapRow(string StrList, int IntIndex, int IntGroup = 0)
        {
            Host.Find<ListView>(StrList).NotifyRowTapped(IntGroup, IntIndex);
            Host.RunUntilIdle();
        }
    }
}
