/*
 * Runs the login page's jobs end to end, plus signup, password recovery, help, language, logout
 * and session expiry. Each test starts the app with StartApp and acts through Host by tapping,
 * typing and answering alerts. It then checks the page reached, the session held in SSGlobal and
 * the records in Server.State. After LogIn with an ID and a password, the page that follows
 * depends on the dealer: D1001 reaches frmMenu2021, D1002 the two-factor introduction, D1003 the
 * PIN check and D1004 the state and district choice. Codes the app sends by SMS, and two-factor
 * secrets, are read back from Server.State so the tests can type them.
 */
using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Lanvitec.VMS.Mobile.Forms;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The jobs that start on the login page, run from MainActivity against the server stand-in.
    /// </summary>
    public class LoginJobTests : AppSession
    {
        [Fact]
        public void LogInOpensTheMenu()
        {
            StartApp();

            LogIn("D1001", "pass1234");

            WaitPage<frmMenu2021>();
            // A clean login raises no alert, and the session keeps the user ID and a non-empty
            // token.
            Assert.Empty(Host.PendingAlerts);
            Assert.Equal("D1001", SSGlobal.UserID);
            Assert.NotEqual("", SSGlobal.Token);
        }

        [Fact]
        public void DealerWithoutLocationPicksStateAndDistrictFirst()
        {
            StartApp();
            LogIn("D1004", "pass4004");
            // D1004 has no district on the server, so login first tells the dealer to choose one.
            Assert.Equal("Please choose your state and district.", WaitAlert().Message);
            WaitPage<frmAreaSelection>();
            // States load after the page opens, so the test waits until at least one is listed.
            Assert.True(Host.RunUntil(() => Host.Find<Picker>("cboState").Items.Count > 0), "no states listed");

            Host.Find<Picker>("cboState").SelectedIndex = 0;
            // The test compares against Server.State.States[0].Districts[1], so the pickers list
            // states and districts in the server's order.
            Host.Find<Picker>("cboDistrict").SelectedIndex = 1;
            Host.Tap("cmdSubmit");

            StateInfo state = Server.State.States[0];
            Assert.Contains(state.Districts[1].Name, WaitAlert().Message);
            WaitPage<frmMenu2021>();
            // The submit stores the district's ID on the dealer and clears the flag that sent the
            // dealer to this page.
            Assert.Equal(state.Districts[1].ID, Server.State.GetDealer("D1004").DistrictID);
            Assert.False(SSGlobal.RequiredSetStateDistrict);
        }

        [Fact]
        public void WrongPasswordShowsTheServersReasonAndStays()
        {
            StartApp();

            LogIn("D1001", "wrong");

            // The alert text is the server's reason. The page stays on login with the button
            // usable again.
            Assert.Equal("Invalid User ID or Password", WaitAlert().Message);
            Assert.IsType<frmLogin>(Host.CurrentPage);
            Assert.True(Host.Find<Button>("cmdLogin").IsEnabled);
        }

        [Fact]
        public void RememberMeFillsThePasswordOnTheNextStartOnlyWhenOn()
        {
            StartApp();
            Host.Find<Switch>("chkRemember").IsToggled = true;
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();

            // A new start reads what the previous login saved: with Remember on, both the ID and
            // the password come back.
            StartApp();
            Assert.Equal("D1001", Host.Find<Entry>("txtID").Text);
            Assert.Equal("pass1234", Host.Find<Entry>("txtPassword").Text);
            Assert.True(Host.Find<Switch>("chkRemember").IsToggled);

            // Logging in with Remember off means the next start fills only the ID, while the
            // password stays empty.
            Host.Find<Switch>("chkRemember").IsToggled = false;
            Host.Tap("cmdLogin");
            WaitPage<frmMenu2021>();

            StartApp();
            Assert.Equal("D1001", Host.Find<Entry>("txtID").Text);
            Assert.True(string.IsNullOrEmpty(Host.Find<Entry>("txtPassword").Text));
        }

        [Fact]
        public void TwoFactorSetupShowsTheServersSetupKey()
        {
            StartApp();
            LogIn("D1002", "pass2002");
            WaitPage<frm2FactorIntroduction>();

            // Proceed asks the server for a setup code, and the label shows the dealer's secret as
            // stored there.
            Host.Tap("Proceed");

            WaitPage<frm2FactorRequestSetupCode>();
            Assert.Equal(Server.State.GetDealer("D1002").TwoFactorSecret, Host.Find<Label>("lblSetupCode").Text);
            // Closing the setup page goes back to login, not into the menu.
            Host.Tap("cmdClose");
            WaitPage<frmLogin>();
        }

        [Fact]
        public void TwoFactorDisableTakesTheSmsOtp()
        {
            StartApp();
            LogIn("D1002", "pass2002");
            WaitPage<frm2FactorIntroduction>();
            Host.Tap("cmdDisable");
            WaitPage<frm2FactorDisableFeature>();

            // The OTP is the last one the server sent D1002 by SMS. Once it is taken, the next
            // login skips two-factor and opens the menu.
            Host.Type("txtOTP", Server.State.LastOtp("D1002"));
            Host.Tap("cmdProceed");

            WaitPage<frmLogin>();
            LogIn("D1002", "pass2002");
            WaitPage<frmMenu2021>();
        }

        [Fact]
        public void TwoFactorPinRefusesAWrongCodeAndOpensTheMenuWithTheRightOne()
        {
            StartApp();
            LogIn("D1003", "pass3003");
            WaitPage<frm2FactorValidatePin>();

            // A wrong PIN is refused, and the page stays for another try.
            Host.Type("txtPIN", "000000");
            Host.Tap("cmdSubmit");
            Assert.Equal("Incorrect PIN", WaitAlert().Message);
            Assert.IsType<frm2FactorValidatePin>(Host.CurrentPage);

            // TwoFactorCode gives the code currently valid for D1003. With it the app opens
            // frmMenu, a different page type from the frmMenu2021 other logins reach.
            Host.Type("txtPIN", Server.State.TwoFactorCode("D1003"));
            Host.Tap("cmdSubmit");
            WaitPage<frmMenu>();
        }

        [Fact]
        public void ForgotPasswordSendsANewPasswordThatLogsIn()
        {
            StartApp();
            Host.Tap("Forgot Password");
            WaitPage<frmForgotPassword>();

            // The number belongs to D1004, whose password the server replaces and sends to that
            // number by SMS.
            Host.Type("txtNumber", "0123456704");
            Host.Tap("cmdSubmit");
            WaitAlert();
            WaitPage<frmLogin>();

            string StrPassword = Server.State.GetDealer("D1004").Password;
            Assert.NotEqual("pass4004", StrPassword);
            Assert.Contains(StrPassword, Server.State.LastSms("0123456704"));
            LogIn("D1004", StrPassword);
            // The new password logs in. D1004 still has no district, so login shows the Logon
            // Information alert and then the area page.
            Assert.Equal("Logon Information", WaitAlert().Title);
            WaitPage<frmAreaSelection>();
        }

        [Fact]
        public void SignUpWithIntroducerScanAndPhotosRegistersThePendingDealer()
        {
            StartApp();
            Host.Tap("Signup");
            WaitPage<frmSignup1>();

            Host.Type("txtName", "Lim Mobile");
            Host.Type("txtNumber", "0191234567");
            Host.Tap("imgQR");
            ZXingScannerPage scan = WaitPage<ZXingScannerPage>();
            // The scanned text holds the introducer's ID before the bar and a name after it. The
            // page shows the name, and the new dealer's upline becomes the ID.
            scan.RaiseScanResult(new ZXing.Result("D1001|Ahmad Trading", null, null, ZXing.BarcodeFormat.QR_CODE));
            WaitPage<frmSignup1>();
            Assert.Equal("Ahmad Trading", Host.Find<Label>("lblQRDealer").Text);

            Host.Tap("Next");
            // Signup has three photo steps, each its own frmSignup2 page. Each step takes a photo
            // through the action sheet, then taps Next, and the loop waits until that page is
            // replaced.
            for (int i = 0; i < 3; i++)
            {
                WaitPage<frmSignup2>();
                Page step = Host.CurrentPage;
                Host.Tap("cmdPhoto");
                Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0));
                Host.Answer("Take Photo");
                Host.RunUntilIdle();
                Host.Tap("cmdNext");
                Host.RunUntil(() => Host.CurrentPage != step);
            }
            WaitPage<frmSignupFinal>();

            Host.Tap("cmdRequestOTP");
            Assert.Equal("OTP will be sent out as SMS to 0191234567", WaitAlert().Message);
            // LastSignupOtp reads the code the server sent for this signup. Confirm then asks once
            // more before registering.
            Host.Type("txtOTP", Server.State.LastSignupOtp());
            Host.Tap("cmdConfirm");
            WaitAlert(true);
            Assert.StartsWith("Successful", WaitAlert().Message);
            WaitPage<frmLogin>();

            // The new dealer is found by phone number, keeps the introducer as upline and is not
            // active.
            Dealer dealer = Server.State.GetDealer("0191234567");
            Assert.Equal("Lim Mobile", dealer.Name);
            Assert.Equal("D1001", dealer.Upline);
            Assert.False(dealer.IsActive);
        }

        [Fact]
        public void HelpOpensThePolicyPagesAtTheirAddresses()
        {
            StartApp();
            Host.Tap("imgHelp");
            WaitPage<frmHelp>();

            Host.Tap("lblTnC");

            WaitPage<frmTnC>();
            // The terms page loads an .html page under the app's domain setting.
            string StrUrl = ((UrlWebViewSource)Host.Find<WebView>("web").Source).Url;
            Assert.StartsWith(SSSetting.SETTING_DOMAIN, StrUrl);
            Assert.EndsWith(".html", StrUrl);
        }

        [Fact]
        public void LanguageSwitchChangesThePageTexts()
        {
            StartApp();

            Host.Tap("lblChinese");
            Host.RunUntilIdle();
            // The login button's text follows the chosen language at once.
            Assert.Equal("登陆", Host.Find<Button>("cmdLogin").Text);

            Host.Tap("lblEnglish");
            Host.RunUntilIdle();
            Assert.Equal("Login", Host.Find<Button>("cmdLogin").Text);
        }

        [Fact]
        public void LogOutFromTheMenuReturnsToTheLoginPage()
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();

            // The logout control is an image with no name, so it is found by its image file.
            Image logout = Descendants(Host.CurrentPage).OfType<Image>().First(i => i.Source is FileImageSource && ((FileImageSource)i.Source).File == "logout");
            Host.Tap(logout);
            Assert.Equal("Are you sure to log out?", WaitAlert(true).Message);

            WaitPage<frmLogin>();
            // Logging out empties the token.
            Assert.Equal("", SSGlobal.Token);
        }

        [Fact]
        public void InvalidTokenClearsTheSessionAndReturnsToLogin()
        {
            StartApp();
            LogIn("D1001", "pass1234");
            frmMenu2021 menu = WaitPage<frmMenu2021>();

            // Expiring the server's sessions makes the stored token invalid. Activate runs the
            // Refresh item as a tap would, so the menu's next call is refused.
            Server.State.ExpireSessions("D1001");
            ToolbarItem refresh = menu.ToolbarItems.First(t => t.Name == "Refresh");
            ((IMenuItemController)refresh).Activate();

            WaitPage<frmLogin>();
            // The app clears the token and sends the user back to login with this message.
            Assert.Equal("Session expired. Please login again.", WaitAlert().Message);
            Assert.Equal("", SSGlobal.Token);
        }
    }
}
