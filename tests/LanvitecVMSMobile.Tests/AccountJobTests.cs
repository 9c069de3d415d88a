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
            ToolbarItem item = page.ToolbarItems.FirstOrDefault(t => t.Name == StrName);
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
            Host.CurrentPage.Navigation.PopModalAsync();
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
    }
}
