using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The insurance jobs, from the menu's Insurance tile, run from MainActivity against the
    /// server stand-in's insurance module (vehicles, rates and orders of data/seed.json).
    /// </summary>
    public class InsuranceJobTests : AppSession
    {
        [Fact]
        public void CheckNCDShowsTheRegisteredVehicleThenOKGoesBack()
        {
            OpenInsurance("Check NCD");
            WaitPage<frmInsuranceVehicleID>();
            Fill("txtVehicleNumber", "wxy1234");
            Fill("txtID", "850101145678");
            Host.Tap("cmdSubmit");

            WaitPage<frmInsuranceCheckNCDStatus>();
            Assert.True(Host.RunUntil(() => Host.Find<Label>("lblVehicleNumber").Text == "WXY1234"));
            Assert.Equal("MYVI 1.5", Host.Find<viewNameValue>("NVModel").Value);
            Assert.Equal("RM 38,000", Host.Find<viewNameValue>("NVMarketValue").Value);
            Assert.Equal("38.33 %", Host.Find<viewNameValue>("NVNCDPercentage").Value);

            TapText("OK");
            WaitPage<frmInsuranceVehicleID>();
            Assert.Empty(Host.Crashes);
        }

        /// <summary>Logs D1001 in, opens the insurance menu and taps the tile with this text.</summary>
        private static void OpenInsurance(string StrTile)
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdInsurance");
            WaitPage<frmInsuranceMenu>();
            Host.Tap(Descendants(Host.CurrentPage).OfType<ViewIconButtonUpDown>().First(b => b.Text == StrTile));
        }

        private static void Fill(string StrName, string StrText)
        {
            Host.Find<viewEntry>(StrName).Text = StrText;
        }
    }
}
