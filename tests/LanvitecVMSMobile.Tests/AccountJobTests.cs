using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Lanvitec.VMS.Mobile.Forms;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The menus and the dealer's own pages (dashboard, product refresh, location, notifications,
    /// account, rates, password, transaction PIN, settings, printer), run from MainActivity against
    /// the server stand-in.
    /// </summary>
    public class AccountJobTests : AppSession
    {
        /// <summary>Logs in (with the two-factor code when the dealer has one) and waits for the menu and its splash.</summary>
        private T OpenMenu<T>(string StrID, string StrPassword) where T : Page
        {
            StartApp();
            // Emptying the rates first means the Count > 0 wait below can only pass once this
            // login's splash has reloaded them, not because an earlier session left them behind.
            SSGlobal.SSResource.ProductRates = new List<SSDealerPercentage>();
            LogIn(StrID, StrPassword);
            // Only frmMenu is reached through the two-factor page. Calling this with frmMenu for a
            // dealer without two-factor, or with frmMenu2021 for one with it, fails on the page
            // wait.
            if (typeof(T) == typeof(frmMenu))
            {
                WaitPage<frm2FactorValidatePin>();
                Host.Type("txtPIN", Server.State.TwoFactorCode(StrID));
                Host.Tap("cmdSubmit");
            }
            // The splash the menu opens has loaded the dealer's rates and closed.
            Assert.True(Host.RunUntil(() => Host.CurrentPage is T && SSGlobal.SSResource.ProductRates.Count > 0, 15000));
            // Running to idle lets work still queued by the closing splash finish before the
            // caller taps anything.
            Host.RunUntilIdle();
            return (T)Host.CurrentPage;
        }

        /// <summary>Runs the app until what a server reply fills in is there.</summary>
        private static void Until(Func<bool> condition)
        {
            // A condition still false when RunUntil gives up fails the test here, so later asserts
            // never read a half-loaded page.
            Assert.True(Host.RunUntil(condition));
        }

        private static T Open<T>(string StrName) where T : Page
        {
            Host.Tap(StrName);
            return WaitPage<T>();
        }

        /// <summary>The page's back arrow when it has one, else the phone's back button.</summary>
        private static void Back()
        {
            // Find gives null when the current page has no element named imgBack, which sends
            // control to the else branch.
            if (Host.Find<object>("imgBack") != null)
            {
                Host.Tap("imgBack");
            }
            else
            {
                // The pop is not awaited; the RunUntilIdle below is what lets it finish, so the
                // caller sees the page underneath.
                Host.CurrentPage.Navigation.PopModalAsync();
            }
            Host.RunUntilIdle();
        }

        [Fact]
        public void DashboardShowsTheSummaryAndAnnouncementAndSendsThePushToken()
        {
            frmMenu2021 menu = OpenMenu<frmMenu2021>("D1001", "pass1234");

            // Each appearance of the menu loads the summary again, showing "- pts" until it is in.
            Until(() => Host.Find<Label>("lblName").Text == "Ahmad Trading" && Host.Find<Label>("lblBalance").Text != "- pts"
                && Host.Find<Label>("lblAnnoucement").Text.Contains("Maintenance on 10 March"));
            Assert.StartsWith("500.00", Host.Find<Label>("lblBalance").Text);
            Assert.True(menu.AnnoucementDialog.IsVisible);
            Assert.Equal("Maintenance on 10 March from 1am to 3am.", menu.AnnoucementDialog.FindByName<Label>("lblMessage").Text);
            // Only the end of the URI path is compared, because the server address holds a port
            // chosen freshly for each run.
            Assert.EndsWith("/maintenance.png", ((UriImageSource)menu.AnnoucementDialog.FindByName<Image>("imgAnnouncement").Source).Uri.AbsolutePath);
            Assert.True(SSGlobal.HasPIN);
            Assert.NotEqual("", SSGlobal.PushToken);
            Until(() => Server.State.GetDealer("D1001").PushToken == SSGlobal.PushToken);

            // Ticked "Don't show this again", the announcement stays away at the next start.
            Host.Tap("chkDontShowAgain");
            Host.Tap("Close");
            menu = OpenMenu<frmMenu2021>("D1001", "pass1234");
            // Waiting for the announcement text first ensures the dialog's hidden state is read
            // after the summary arrived, when it would otherwise be shown.
            Until(() => Host.Find<Label>("lblAnnoucement").Text.Contains("Maintenance on 10 March"));
            Assert.False(menu.AnnoucementDialog.IsVisible);

            Open<frmAnnouncement>("lblAnnoucement");
        }

        [Fact]
        public void EveryTileAndToolbarItemOfTheMenuOpensItsPage()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");

            // Several tiles share frmListFlexi, so only the page type is checked, not which list
            // it shows. Back returns to the menu before the next tap.
            Open<frmListFlexi>("cmdFlexi"); Back();
            Open<frmListFlexi>("cmdIDD"); Back();
            Open<frmBillCategory>("cmdBillPayment"); Back();
            Open<frmListFlexi>("cmdSoftpin"); Back();
            Open<frmListFlexi>("cmdGamePin"); Back();
            Open<frmListFlexi>("cmdDigitalVoucher"); Back();
            Open<frmInsuranceMenu>("cmdInsurance"); Back();
            // Three controls lead to the account page: the tile, the profile image and the account
            // panel.
            Open<frmAccount>("cmdAccount"); Back();
            Open<frmAccount>("imgProfile"); Back();
            Open<frmAccount>("pnlAccount"); Back();
            Open<frmNotification>("Notification"); Back();
            Open<frmSetting>("Setting"); Back();
            Open<frmMenu2021>("Refresh");
            // Any crash the host recorded during the walk fails the test here, even if every page
            // opened.
            Assert.Empty(Host.Crashes);

            // With visit and shopping on, their tiles take the cells of softpin and insurance.
            OpenMenu<frmMenu2021>("D1010", "pass1010");
            Open<frmMLMenu>("cmdVisit"); Back();
            Open<frmShoppingMain>("cmdShopping"); Back();
        }

        [Fact]
        public void TwoFactorMenuShowsTheSummaryAndEveryTileAndToolbarItemOpensItsPage()
        {
            OpenMenu<frmMenu>("D1003", "pass3003");
            Until(() => Host.Find<Label>("lblName").Text == "Lim Mobile Shop" && Server.State.GetDealer("D1003").PushToken == SSGlobal.PushToken);

            Open<frmAnnouncement>("lblAnnoucement"); Back();
            Open<frmListFlexi>("cmdFlexi"); Back();
            Open<frmListFlexi>("cmdIDD"); Back();
            Open<frmListFlexi>("cmdSoftpin"); Back();
            Open<frmListFlexi>("cmdGamePin"); Back();
            Open<frmBillCategory>("cmdBillPayment"); Back();
            Open<frmInsuranceMenu>("cmdInsurance"); Back();
            Open<frmAccount>("cmdAccount"); Back();
            Open<frmAccount>("pnlAccount"); Back();
            Open<frmNotification>("Notification"); Back();
            Open<frmSetting>("Setting"); Back();
            Open<frmTopupHistory>("Topup History"); Back();
            Open<frmSoftpinHistory>("Softpin History"); Back();
            Open<frmBillPaymentHistory>("Bill Payment History"); Back();
            Open<frmTransactionList>("Transactions"); Back();
            Open<frmMenu>("Refresh");
            Assert.Empty(Host.Crashes);

            Host.Tap("Logout");
            // The confirmation is looked for among all pending alerts. The newest one is then
            // answered, and is expected to be it.
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Any(a => a.Message == "Are you sure to log out?")));
            Host.PendingAlerts.Last().Answer(true);
            // Accepting returns to the login page, where the next OpenMenu starts over.
            WaitPage<frmLogin>();

            // With visit on, its tile takes the cell of bill payment (shopping's cell lies under account).
            OpenMenu<frmMenu>("D1011", "pass1011");
            Open<frmMLMenu>("cmdVisit"); Back();
        }

        [Fact]
        public void UpdateProductFromSettingsReloadsTheListsAndTheDealersRates()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Assert.Equal(0.80m, SSGlobal.SSResource.ProductRates.Single(r => r.Code == "ASTRO").Rate);
            SSGlobal.SSResource.ProductRates.Clear();
            SSGlobal.SSResource.OperatorJSON = "";

            Open<frmSetting>("Setting");
            Host.Tap("Update Product");
            // The splash must appear first; waiting only for frmSetting could pass before the
            // update had started.
            Assert.True(Host.RunUntil(() => Host.CurrentPage is frmSplash));

            // Settings shown again with rates present means the splash loaded them and closed.
            Assert.True(Host.RunUntil(() => Host.CurrentPage is frmSetting && SSGlobal.SSResource.ProductRates.Count > 0));
            Assert.Contains("MAXIS", SSGlobal.SSResource.OperatorJSON);
            Assert.Equal(10, SSGlobal.SSResource.ProductRates.Count);
        }

        [Fact]
        public void UpdateLocationFromSettingsSavesTheNewDistrict()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmSetting>("Setting");
            Host.Tap("Update State / District");
            WaitPage<frmAreaSelection>();
            // The state picker fills from a server reply; picking before then would pick from an
            // empty list.
            Until(() => Host.Find<Picker>("cboState").Items.Count > 0);

            Host.Pick("cboState", 1);
            Host.Pick("cboDistrict", 1);
            Host.Tap("cmdSubmit");

            // WaitAlert answers the alert with OK, after which the page closes back to settings.
            Assert.Equal("Your location is set to Shah Alam, Selangor", WaitAlert().Message);
            WaitPage<frmSetting>();
            Assert.Equal("DT-SA", Server.State.GetDealer("D1001").DistrictID);
        }

        [Fact]
        public void NotificationsListTheDealersOwnAndGeneralOnesNewestFirst()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");

            frmNotification page = Open<frmNotification>("Notification");
            Until(() => page.Items.Count > 0);

            // Flattening the groups in order checks the order across groups as well as within
            // each.
            Assert.Equal(new[] { "Your bank-in of 100.00 was approved.", "Welcome to the new app." }, page.Items.SelectMany(g => g).Select(n => n.Message));
        }

        [Fact]
        public void AccountShowsTheDealerWithItsQRAndItsTilesOpenTheirPages()
        {
            OpenMenu<frmMenu2021>("D1010", "pass1010");
            Open<frmAccount>("cmdAccount");

            Until(() => Host.Find<viewNameValue>("NVName").Value == "Kedai Serba Ada");
            Assert.StartsWith("250.00", Host.Find<viewNameValue>("NVBalance").Value);
            Assert.Contains("0123456710", Host.Find<viewNameValue>("NVNumber").Value);
            // The QR is checked only by its source type; its content is not read.
            Assert.IsType<StreamImageSource>(Host.Find<Image>("imgQR").Source);

            foreach (Tuple<string, Type> tile in new[] { Tuple.Create("Rates", typeof(frmDealerPercentage)), Tuple.Create("Change Password", typeof(frmChangePassword)),
                Tuple.Create("Notifications", typeof(frmNotification)), Tuple.Create("Transactions", typeof(frmTransactionList)), Tuple.Create("Reports", typeof(frmReport)),
                Tuple.Create("Dealers", typeof(frmDealerList)), Tuple.Create("Bank In", typeof(frmBankIn)),
                Tuple.Create("iPay88", typeof(frmBankInGateway)), Tuple.Create("DuitNow QR", typeof(frmJomPay)) })
            {
                Host.Tap(tile.Item1);
                // IsInstanceOfType also accepts a subclass of the expected page, and the tile text
                // is the failure message so a failing tile is named.
                Assert.True(Host.RunUntil(() => tile.Item2.IsInstanceOfType(Host.CurrentPage)), tile.Item1);
                Back();
                // Waiting for the account page after Back keeps the next tap from landing on the
                // page being closed.
                WaitPage<frmAccount>();
            }
        }

        [Fact]
        public void RatesShowTheDealersOwnRateOverTheDefaultGroupedByProduct()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmAccount>("cmdAccount");
            Host.Tap("Rates");

            frmDealerPercentage page = WaitPage<frmDealerPercentage>();
            Until(() => page.Items.Count > 0);

            Assert.Equal(new[] { "BILL PAYMENTS", "FLEXI TOPUP", "INTERNATIONAL", "SOFTPIN" }, page.Items.Select(g => g.Heading));
            // Host.Show gives the displayed lines; joining them lets each row be searched as text.
            string StrShown = string.Join("\n", Host.Show());
            // A fixed rebate shows as RM and a percentage as %, as in Astro RM 0.80 against Maxis
            // 3 %.
            Assert.Contains("1: Astro | RM 0.80", StrShown);
            Assert.Contains("2: Tenaga Nasional | RM 0.30", StrShown);
            Assert.Contains("4: Maxis | 3 %", StrShown);
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentOneAndTheNewOneLogsIn()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmAccount>("cmdAccount");
            Host.Tap("Change Password");
            WaitPage<frmChangePassword>();

            Host.Type("txtPasswordCurrent", "wrong1");
            Host.Type("txtPasswordNew", "newpass99");
            Host.Type("txtPasswordConfirm", "newpass99");
            Host.Tap("cmdSubmit");
            // The page stays open after the refusal and the entries keep their text, so only the
            // current password is typed again.
            Assert.Equal("Current password is incorrect", WaitAlert().Message);

            Host.Type("txtPasswordCurrent", "pass1234");
            Host.Tap("cmdSubmit");
            Assert.Equal("Password Changed", WaitAlert().Message);
            WaitPage<frmAccount>();

            // Logging in with the new password proves the server stored it, since OpenMenu fails
            // when the login is refused.
            OpenMenu<frmMenu2021>("D1001", "newpass99");
        }

        [Fact]
        public void TransactionPinIsChangedDisabledAndCreatedAndTheSummaryFollows()
        {
            // OpenPinControl waits until D1001 has a PIN, so the enable button starts hidden.
            OpenPinControl();
            Assert.False(Host.Find<View>("cmdEnable").IsVisible);

            SubmitPIN("Change PIN", "123456", "222222");
            Assert.Equal("PIN changed", WaitAlert().Message);
            WaitPage<frmPinControl>();
            Assert.Equal("222222", Server.State.GetDealer("D1001").PIN);

            SubmitPIN("Disable PIN", "222222", null);
            Assert.Equal("PIN disabled", WaitAlert().Message);
            WaitPage<frmPinControl>();
            Assert.True(Host.Find<View>("cmdEnable").IsVisible);
            Assert.False(Server.State.GetDealer("D1001").HasPIN);

            SubmitPIN("Enable PIN", null, "333333");
            Assert.Equal("PIN created", WaitAlert().Message);
            WaitPage<frmPinControl>();
            Assert.Equal("333333", Server.State.GetDealer("D1001").PIN);

            // Clearing the flag and backing out (PIN page, settings, menu) lets the menu's summary
            // load set HasPIN again from the server's record.
            SSGlobal.HasPIN = false;
            Back();
            Back();
            WaitPage<frmMenu2021>();
            Assert.True(Host.RunUntil(() => SSGlobal.HasPIN));
        }

        [Fact]
        public void WrongCurrentPinIsRefusedOnChangeAndDisable()
        {
            OpenPinControl();

            SubmitPIN("Change PIN", "111111", "222222");
            Assert.Equal("Incorrect PIN", WaitAlert().Message);
            // Back leaves the PIN form for the PIN control page, where Disable PIN is then tapped.
            Back();
            SubmitPIN("Disable PIN", "654321", null);
            Assert.Equal("Incorrect PIN", WaitAlert().Message);

            // Both refusals leave the server's PIN and the app's flag as they were.
            Assert.Equal("123456", Server.State.GetDealer("D1001").PIN);
            Assert.True(SSGlobal.HasPIN);
        }

        private void OpenPinControl()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            // HasPIN is set by the menu's summary load; without this wait the PIN page could open
            // before it is known.
            Until(() => SSGlobal.HasPIN);
            Open<frmSetting>("Setting");
            Host.Tap("PIN Controls");
            WaitPage<frmPinControl>();
        }

        /// <summary>Opens the PIN form with the button given and enters the current PIN and the new one (each null when not asked).</summary>
        private static void SubmitPIN(string StrButton, string StrPIN, string StrNewPIN)
        {
            Host.Tap(StrButton);
            WaitPage<frmPinForm>();
            if (StrPIN != null)
            {
                Host.Type("viewPIN1", StrPIN);
                Host.Tap("Submit");
            }
            // The new PIN goes into both viewPIN1 and viewPIN2 before its own Submit; Change fills
            // both steps, Disable only the first, Enable only the second.
            if (StrNewPIN != null)
            {
                Host.Type("viewPIN1", StrNewPIN);
                Host.Type("viewPIN2", StrNewPIN);
                Host.Tap("Submit");
            }
        }


        [Fact]
        public void SettingsSwitchesKeepTheirValuesAcrossARestart()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmSetting>("Setting");
            Assert.True(Host.Find<CheckBox>("chkPrintLogo").IsChecked);
            Assert.False(Host.Find<CheckBox>("chkShowPercentage").IsChecked);

            // Tapping each label flips its box, so all four change.
            Host.Tap("Print Logo in Receipt");
            Host.Tap("Print Bill QR Code in Receipt");
            Host.Tap("Print Receipt Footer Text");
            Host.Tap("Show rebate percentage @ product listing");

            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmSetting>("Setting");
            Assert.Equal(new[] { false, false, false, true }, new[] { "chkPrintLogo", "chkPrintQR", "chkPrintReceiptFooter", "chkShowPercentage" }.Select(n => Host.Find<CheckBox>(n).IsChecked));
            // The setting is stored as text: "0" for off and "1" for on.
            Assert.Equal("0", SSSetting.ReadSetting(SSSetting.SETTING_RECEIPT_PRINT_LOGO));
            Assert.Equal("1", SSSetting.ReadSetting(SSSetting.SETTING_SHOW_PERCENTAGE));
            // With the percentage shown, the operator list describes MAXIS's 3 % rate as 3.00 %.
            Assert.Equal("3.00 %", new SSOperatorResource(OperatorType.Flexi).LstOperator.Single(o => o.Code == "MAXIS").RateDescription);
        }

        [Fact]
        public void BluetoothListsThePairedPrinterAndTheChosenOneIsSaved()
        {
            OpenMenu<frmMenu2021>("D1001", "pass1234");
            Open<frmSetting>("Setting");
            Host.Tap("Bluetooth");
            WaitPage<frmBluetooth>();
            ListView list = Host.Find<ListView>("lstRecord");
            // The host pairs one printer, so Single reads its name and fails if the list holds any
            // other count.
            Assert.Equal(Host.PrinterName, ((IEnumerable<VMSBluetoothDevice>)list.ItemsSource).Single().DeviceName);

            Host.Pick("lstRecord", 0);
            Host.RunUntilIdle();

            Assert.Equal(Host.PrinterName, Host.Find<Label>("lblSelected").Text);
            // The address, not the name, is saved under the device ID key.
            Assert.Equal(Host.PrinterAddress, SSSetting.ReadSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID));
            // Reading ItemsSource again shows the chosen device marked Selected.
            Assert.Equal("Selected", ((IEnumerable<VMSBluetoothDevice>)list.ItemsSource).Single().Selected);
        }
    }
}
