using System;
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
            LogIn(StrID, StrPassword);
            if (typeof(T) == typeof(frmMenu))
            {
                WaitPage<frm2FactorValidatePin>();
                Host.Type("txtPIN", Server.State.TwoFactorCode(StrID));
                Host.Tap("cmdSubmit");
            }
            T menu = WaitPage<T>();
            Assert.True(Host.RunUntil(() => Host.CurrentPage == menu && SSGlobal.SSResource.ProductRates.Count > 0, 15000));
            Host.RunUntilIdle();
            return menu;
        }

        private static T Open<T>(string StrName) where T : Page
        {
            Page page = Host.CurrentPage;
            ToolbarItem item = page.ToolbarItems.FirstOrDefault(t => t.Text == StrName);
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
            }
            else
            {
                Host.Tap(StrName);
            }
            return WaitPage<T>();
        }

        private static void Back()
        {
            INavigation navigation = Host.CurrentPage.Navigation;
            if (navigation.NavigationStack.Count > 1)
            {
                navigation.PopAsync();
            }
            else
            {
                navigation.PopModalAsync();
            }
            Host.RunUntilIdle();
        }

        [Fact]
        public void DashboardShowsTheSummaryAndAnnouncementAndSendsThePushToken()
        {
            frmMenu2021 menu = OpenMenu<frmMenu2021>("D1001", "pass1234");

            Assert.Equal("Ahmad Trading", Host.Find<Label>("lblName").Text);
            Assert.StartsWith("500.00", Host.Find<Label>("lblBalance").Text);
            Assert.Contains("Maintenance on 10 March", Host.Find<Label>("lblAnnoucement").Text);
            Assert.True(SSGlobal.HasPIN);
            Assert.NotEqual("", SSGlobal.PushToken);
            Assert.Equal(SSGlobal.PushToken, Server.State.GetDealer("D1001").PushToken);

            Open<frmAnnouncement>("lblAnnoucement");
        }

        [Fact]
        public void EveryTileAndToolbarItemOfTheMenuOpensItsPage()
        {
            OpenMenu<frmMenu2021>("D1010", "pass1010");

            Open<frmListFlexi>("cmdFlexi"); Back();
            Open<frmListFlexi>("cmdIDD"); Back();
            Open<frmBillCategory>("cmdBillPayment"); Back();
            Open<frmListFlexi>("cmdSoftpin"); Back();
            Open<frmListFlexi>("cmdGamePin"); Back();
            Open<frmListFlexi>("cmdDigitalVoucher"); Back();
            Open<frmMLMenu>("cmdVisit"); Back();
            Open<frmInsuranceMenu>("cmdInsurance"); Back();
            Open<frmShoppingMain>("cmdShopping"); Back();
            Open<frmAccount>("cmdAccount"); Back();
            Open<frmAccount>("imgProfile"); Back();
            Open<frmAccount>("pnlAccount"); Back();
            Open<frmNotification>("Notification"); Back();
            Open<frmSetting>("Setting"); Back();
            Open<frmMenu2021>("Refresh");
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void TwoFactorMenuShowsTheSummaryAndEveryTileAndToolbarItemOpensItsPage()
        {
            OpenMenu<frmMenu>("D1011", "pass1011");
            Assert.Equal("Tan Comm Centre", Host.Find<Label>("lblName").Text);
            Assert.Equal(SSGlobal.PushToken, Server.State.GetDealer("D1011").PushToken);

            Open<frmAnnouncement>("lblAnnoucement"); Back();
            Open<frmListFlexi>("cmdFlexi"); Back();
            Open<frmListFlexi>("cmdIDD"); Back();
            Open<frmListFlexi>("cmdSoftpin"); Back();
            Open<frmListFlexi>("cmdGamePin"); Back();
            Open<frmBillCategory>("cmdBillPayment"); Back();
            Open<frmMLMenu>("cmdVisit"); Back();
            Open<frmInsuranceMenu>("cmdInsurance"); Back();
            Open<frmShoppingMain>("cmdShopping"); Back();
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

            ((IMenuItemController)Host.CurrentPage.ToolbarItems.Last()).Activate();
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Any(a => a.Message == "Are you sure to log out?")));
            Host.PendingAlerts.Last().Answer(true);
            WaitPage<frmLogin>();
        }
    }
}
