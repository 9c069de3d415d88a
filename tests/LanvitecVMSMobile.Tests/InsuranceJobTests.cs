using System;
using System.Collections;
using System.Collections.Generic;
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
            SubmitVehicle("wxy1234", "850101145678");

            WaitPage<frmInsuranceCheckNCDStatus>();
            Assert.True(Host.RunUntil(() => Host.Find<Label>("lblVehicleNumber").Text == "WXY1234"));
            Assert.Equal("MYVI 1.5", Host.Find<viewNameValue>("NVModel").Value);
            Assert.Equal("RM 38,000", Host.Find<viewNameValue>("NVMarketValue").Value);
            Assert.Equal("38.33 %", Host.Find<viewNameValue>("NVNCDPercentage").Value);

            TapText("OK");
            WaitPage<frmInsuranceVehicleID>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void ComprehensiveQuotationWithExtraCoversBecomesARequestOrder()
        {
            OpenInsurance("Vehicle Insurance");
            SubmitVehicle("WXY1234", "850101145678");
            WaitPage<frmInsuranceVehicleModel>();
            Assert.True(Host.RunUntil(() => Host.Find<viewPicker>("cboModel").SelectedItem != null));
            Assert.Equal("PERODUA", Host.Find<viewPicker>("cboBrand").SelectedItem.ToString());
            Host.Type("txtPostCode", "81200");
            Host.Tap("cmdSubmit");
            WaitPage<frmInsuranceVehiclePremium>();
            Assert.True(Host.RunUntil(() => Host.Find<viewNameValue>("NVPayable").Value == "MYR 854.20"));

            TapText("Extra Cover");
            WaitPage<frmInsuranceVehiclePremiumAddCover>();
            SSInsuranceVehiclePremiumExtraCover windscreen = Covers().First(c => c.ExtraCoverCode == "WS");
            windscreen.IsSelected = true;
            windscreen.SumInsuredString = "250";
            Host.Tap("cmdSubmit");
            Assert.Equal("Windscreen value must be multiplcation of 100. (Ex. 300, 500)", WaitAlert().Message);
            windscreen.SumInsuredString = "300";
            Covers().First(c => c.ExtraCoverCode == "FLOOD").IsSelected = true;
            Host.Tap("cmdSubmit");
            WaitPage<frmInsuranceVehiclePremium>();
            Assert.True(Host.RunUntil(() => Host.Find<viewNameValue>("NVPayable").Value == "MYR 1,108.00"));
            Assert.Equal("MYR 235.00", Host.Find<viewNameValue>("NVExtraCover").Value);

            Host.Tap("cmdSubmit");
            Assert.Equal("Are you sure to proceed?", WaitAlert(true).Message);
            WaitPage<frmInsuranceVehiclePremiumSummary>();
            Assert.Equal("MYR 1,108.00", Host.Find<viewNameValue>("NVPayable").Value);
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001")[0];
            Assert.Equal(("WXY1234", "N", 1108.00m), (order.VehicleNumber, order.Status, order.Amount));
            DateTime start = DateTime.Today.AddDays(21);
            Assert.Equal(new[] { ("WS", 300, start, start.AddYears(1).AddDays(-1)), ("FLOOD", 0, start, start.AddYears(1).AddDays(-1)) },
                order.ExtraCovers.Select(c => (c.Code, c.SumInsured, c.EffectiveDate, c.ExpiryDate)));
            Host.Tap("cmdOK");
            WaitPage<frmInsuranceMenu>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void VehiclePageRefusesAnEmptyNumberThenAnEmptyID()
        {
            OpenInsurance("Vehicle Insurance");
            WaitPage<frmInsuranceVehicleID>();
            Host.Type("txtID", "900202105566");
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter your vehicle number", WaitAlert().Message);

            Host.Type("txtVehicleNumber", "BKT5678");
            Host.Type("txtID", " ");
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter your ID", WaitAlert().Message);
            Assert.IsType<frmInsuranceVehicleID>(Host.CurrentPage);
        }

        [Fact]
        public void ThirdPartyEstimateConfirmedGivesTheReference()
        {
            OpenInsurance("3rd Party Insurance");
            SubmitVehicle("MCY3321", "920303086677");
            WaitPage<frmInsurance3rdPartyEstimate>();
            Assert.True(Host.RunUntil(() => "25".Equals(Host.Find<viewPicker>("cboNCD").SelectedItem)));
            Assert.Equal("MOTORCYCLE", Host.Find<viewPicker>("cboVehicleType").SelectedItem);
            Host.Tap("imgNext");

            WaitPage<frmInsurance3rdPartyEstimateResult>();
            Assert.Equal("MYR 49.99", Host.Find<Label>("lblFinalPrice").Text);
            Host.Tap("cmdSubmit");
            Assert.True(Host.RunUntil(() => Host.Find<Frame>("pnlReference").IsVisible));
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001")[0];
            Assert.Equal(order.ReferenceCode, Host.Find<Label>("lblReference").Text);
            Assert.Equal(("3rd", "C", 49.99m), (order.OrderType, order.Status, order.Amount));
            Host.Tap("cmdClose");
            WaitPage<frmInsuranceMenu>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void CompletedOrderOpensItsCoverNote()
        {
            OpenOrder("RQ261120904");
            Assert.Equal("Completed", Host.Find<viewNameValue>("NVStatus").Value);
            Assert.False(Host.Find<Button>("cmdCancel").IsVisible);

            Host.Tap("cmdDownload");

            Assert.True(Host.RunUntil(() => Host.Opened.Count > 0));
            Assert.EndsWith("CN904.pdf (Cover Note)", Host.Opened[0]);
            Assert.StartsWith("%PDF", System.IO.File.ReadAllText(SSSetting.GetFileLocation("CN904.pdf", "")));
        }

        [Fact]
        public void NewRequestOrderIsCancelled()
        {
            OpenOrder("RQ261208902");
            Assert.False(Host.Find<Button>("cmdDownload").IsVisible);

            Host.Tap("cmdCancel");
            Assert.Equal("Are you sure you want to cancel this order?", WaitAlert(true).Message);
            Assert.Equal("Order Cancelled", WaitAlert().Message);

            WaitPage<frmInsuranceOrderList>();
            Assert.Equal("R", Server.State.InsuranceOrdersOf("D1001").First(o => o.ID == "IO902").Status);
        }

        [Fact]
        public void QuotationConfirmedWithOwnerDetailsGetsTheOrderCode()
        {
            OpenOrder("RQ261210901");
            Host.Tap("cmdQuotation");
            ListView quotations = Host.Find<ListView>("lstQuotation");
            quotations.NotifyRowTapped(1, null);
            WaitPage<frmInsuranceOrderConfirm>();
            Assert.Equal("Example Takaful", Host.Find<viewNameValue>("NVInsuranceCompany").Value);
            Host.Type("txtName", "Wong Mei Ling");
            Host.Type("txtContactNo", "0162233445");
            Host.Type("txtAddressPolicy", "8 Jalan Melati, 81200 Johor Bahru");
            Host.Find<Switch>("chkRoadTax").IsToggled = false;

            TapText("Submit");
            Assert.Equal("Are you sure to confirm this quotation?", WaitAlert(true).Message);
            Assert.Equal("Order Submitted", WaitAlert().Message);

            WaitPage<frmInsuranceOrderList>();
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001").First(o => o.ID == "IO901");
            Assert.Equal(("C", "IO901-2", false), (order.Status, order.Confirmation.QuotationID, order.Confirmation.WithRoadTax));
            Assert.True(Host.RunUntil(() => Orders().Any(o => o.InsuranceOrderCode == order.Confirmation.OrderCode && o.Status == "C")));
        }

        [Fact]
        public void OrderListLoadsTheNextPageAtItsLastRowWithInsuranceStatuses()
        {
            OpenInsurance("All Orders");
            WaitPage<frmInsuranceOrderList>();
            Assert.True(Host.RunUntil(() => Orders().Count() == 5));

            ShowLastRow();
            Assert.True(Host.RunUntil(() => Orders().Count() == 6));
            Assert.Equal(new[] { "Quoted", "New", "Confirmed", "Completed", "Cancelled", "Completed" }, Orders().Select(o => o.StatusDescription));
            Assert.Equal(new[] { true, true, false, false, false, false }, Orders().Select(o => o.CanCancel));

            ShowLastRow();
            Assert.Equal("No more record", WaitAlert().Message);
        }

        /// <summary>
        /// Logs D1001 in, opens the insurance menu and taps the tile with this text (the Check NCD
        /// and 3rd Party tiles are hidden in the menu's XAML; the tap lands on them all the same).
        /// </summary>
        private static void OpenInsurance(string StrTile)
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdInsurance");
            WaitPage<frmInsuranceMenu>();
            Host.Tap(Descendants(Host.CurrentPage).OfType<ViewIconButtonUpDown>().First(b => b.Text == StrTile));
        }

        /// <summary>Opens All Orders and taps the order with this reference code.</summary>
        private static void OpenOrder(string StrReference)
        {
            OpenInsurance("All Orders");
            WaitPage<frmInsuranceOrderList>();
            Assert.True(Host.RunUntil(() => Orders().Any(o => o.ReferenceCode == StrReference)));
            ListView list = Host.Find<ListView>("LstRecord");
            list.NotifyRowTapped(((IList)list.ItemsSource).IndexOf(Orders().First(o => o.ReferenceCode == StrReference)), null);
            WaitPage<frmInsuranceOrderDetail>();
        }

        /// <summary>Scrolls the order list to its last row.</summary>
        private static void ShowLastRow()
        {
            ListView list = Host.Find<ListView>("LstRecord");
            IList rows = (IList)list.ItemsSource;
            ((IListViewController)list).SendCellAppearing(new ViewCell { BindingContext = rows[rows.Count - 1] });
        }

        /// <summary>The orders the order list shows.</summary>
        private static IEnumerable<SSInsuranceOrderHistory> Orders()
        {
            return ((IEnumerable)Host.Find<ListView>("LstRecord").ItemsSource).OfType<SSInsuranceOrderHistory>();
        }

        private static void SubmitVehicle(string StrNumber, string StrOwnerID)
        {
            WaitPage<frmInsuranceVehicleID>();
            Host.Type("txtVehicleNumber", StrNumber);
            Host.Type("txtID", StrOwnerID);
            Host.Tap("cmdSubmit");
        }

        /// <summary>The extra covers listed on the add-cover page shown.</summary>
        private static IList<SSInsuranceVehiclePremiumExtraCover> Covers()
        {
            return (IList<SSInsuranceVehiclePremiumExtraCover>)Host.Find<ListView>("lstExtraCover").ItemsSource;
        }
    }
}
