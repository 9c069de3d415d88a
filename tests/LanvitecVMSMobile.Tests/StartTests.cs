/*
 * Checks the first page MainActivity shows: its version and powered-by labels against the setting
 * service, its own alert for an empty login, and staying on login when a first start finds no
 * server.
 */
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    public class StartTests : AppSession
    {
        [Fact]
        public void MainActivityShowsTheLoginPageWithVersionAndPoweredBy()
        {
            StartApp();

            VMSSetting setting = DependencyService.Get<VMSInterfaceSetting>().GetSetting();
            Assert.Equal("Ver. " + setting.SETTING_VERSION, Host.Find<Label>("lblVersion").Text);
            Assert.Equal(setting.SETTING_POWERED_BY, Host.Find<Label>("lblPoweredBy").Text);
        }

        [Fact]
        public void LoginWithNothingTypedGivesThePagesOwnAlert()
        {
            StartApp();

            Host.Tap("cmdLogin");

            HostAlert alert = WaitAlert();
            Assert.Equal("User ID and Password cannot be empty", alert.Message);
            Assert.IsType<frmLogin>(Host.CurrentPage);
        }

        [Fact]
        public void FirstStartWithoutNetworkStaysOnTheLoginPage()
        {
            Server.Dispose();
            // Clearing the stored operator data makes this a first start, with nothing cached to
            // fall back on.
            SSGlobal.SSResource.OperatorJSON = "";
            StartApp();

            // The condition is never true, so this only lets the host run for the full 1000 before
            // the page is checked.
            Host.RunUntil(() => false, 1000);
            Assert.IsType<frmLogin>(Host.CurrentPage);
        }
    }
}
