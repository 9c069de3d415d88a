/*
 * Drives the insurance menu's jobs end to end through the app. Each test logs dealer D1001 in
 * through OpenInsurance, walks the pages by tapping and typing through Host, and checks both what
 * the pages show and what Server.State recorded. OpenOrder builds on OpenInsurance to reach one
 * order's detail page. SubmitVehicle fills the vehicle ID page that the Check NCD, Vehicle
 * Insurance and 3rd Party tiles open first, and Orders reads the rows the order list holds at that
 * moment. Pages load their data asynchronously, so values are asserted only after a Host.RunUntil
 * or WaitPage has seen them arrive.
 */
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
            // The number was submitted as wxy1234 and comes back upper-cased. RunUntil waits
            // because the NCD record loads after the page opens.
            Assert.True(Host.RunUntil(() => Host.Find<Label>("lblVehicleNumber").Text == "WXY1234"));
            Assert.Equal("MYVI 1.5", Host.Find<viewNameValue>("NVModel").Value);
            Assert.Equal("RM 38,000", Host.Find<viewNameValue>("NVMarketValue").Value);
            Assert.Equal("38.33 %", Host.Find<viewNameValue>("NVNCDPercentage").Value);

            // OK leaves the status page for the vehicle ID page rather than for the menu.
            Host.Tap("OK");
            WaitPage<frmInsuranceVehicleID>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void ComprehensiveQuotationWithExtraCoverBecomesARequestOrder()
        {
            OpenInsurance("Vehicle Insurance");
            SubmitVehicle("WXY1234", "850101145678");
            WaitPage<frmInsuranceVehicleModel>();
            // The model picker gets a selection only once the NCD record is in, so this wait marks
            // the end of loading.
            Assert.True(Host.RunUntil(() => Host.Find<viewPicker>("cboModel").SelectedItem != null));
            viewPicker Brand = Host.Find<viewPicker>("cboBrand");
            // The page preselects the brand only when the make list comes back before the NCD
            // record (the two calls race, as its comments say); else the user picks it.
            if (Brand.SelectedItem == null)
            {
                // Keeps the current model list so the wait below can tell when picking the brand
                // has replaced it with a new list, not only when some model is selected.
                IList Models = Host.Find<viewPicker>("cboModel").Picker.ItemsSource;
                Brand.SelectedItem = Brand.Picker.ItemsSource.Cast<object>().First(m => m.ToString() == "PERODUA");
                Assert.True(Host.RunUntil(() => Host.Find<viewPicker>("cboModel").Picker.ItemsSource != Models && Host.Find<viewPicker>("cboModel").SelectedItem != null));
            }
            Assert.Equal("PERODUA", Brand.SelectedItem.ToString());
            Host.Type("txtPostCode", "81200");
            Host.Tap("Next");
            WaitPage<frmInsuranceVehiclePremium>();
            // MYR 854.20 is the payable for this vehicle at postcode 81200 with no extra cover. It
            // shows once the premium call returns.
            Assert.True(Host.RunUntil(() => Host.Find<viewNameValue>("NVPayable").Value == "MYR 854.20"));

            Host.Tap("Extra Cover");
            WaitPage<frmInsuranceVehiclePremiumAddCover>();
            // chkOption turns on the windscreen cover whose sum txtSum holds.
            Host.Tap("chkOption");
            Host.Type("txtSum", "250");
            Host.Tap("OK");
            // 250 is refused because the windscreen sum must be a multiple of 100, and the page
            // stays open so a second sum can be typed.
            Assert.Equal("Windscreen value must be multiplcation of 100. (Ex. 300, 500)", WaitAlert().Message);
            Host.Type("txtSum", "300");
            Host.Tap("OK");
            WaitPage<frmInsuranceVehiclePremium>();
            // With a windscreen sum of 300, the extra cover line shows MYR 45.00 and the payable
            // becomes MYR 902.80.
            Assert.True(Host.RunUntil(() => Host.Find<viewNameValue>("NVPayable").Value == "MYR 902.80"));
            Assert.Equal("MYR 45.00", Host.Find<viewNameValue>("NVExtraCover").Value);

            Host.Tap("Next");
            // Next asks for confirmation, and WaitAlert(true) accepts it. Only then is the request
            // order created and the summary shown.
            Assert.Equal("Are you sure to proceed?", WaitAlert(true).Message);
            WaitPage<frmInsuranceVehiclePremiumSummary>();
            Assert.Equal("MYR 902.80", Host.Find<viewNameValue>("NVPayable").Value);
            // Reads the first of D1001's orders on the server, which this test expects to be the
            // one just created.
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001")[0];
            Assert.Equal(("WXY1234", "N", 902.80m), (order.VehicleNumber, order.Status, order.Amount));
            // The cover starts 21 days after today and ends one day short of a year later, so a
            // start on the 22nd of a month ends on the 21st of that month in the next year.
            DateTime start = DateTime.Today.AddDays(21);
            Assert.Equal(("WS", 300, start, start.AddYears(1).AddDays(-1)), order.ExtraCovers.Select(c => (c.Code, c.SumInsured, c.EffectiveDate, c.ExpiryDate)).Single());
            // OK on the summary returns to the insurance menu, not to the premium page.
            Host.Tap("OK");
            WaitPage<frmInsuranceMenu>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void VehiclePageRefusesAnEmptyNumberThenAnEmptyID()
        {
            OpenInsurance("Vehicle Insurance");
            WaitPage<frmInsuranceVehicleID>();
            // Only the ID is filled here, so the empty vehicle number is the field refused.
            Host.Type("txtID", "900202105566");
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter your vehicle number", WaitAlert().Message);

            Host.Type("txtVehicleNumber", "BKT5678");
            // A lone space counts as empty, so once the number is filled the ID check is reached
            // and refuses it.
            Host.Type("txtID", " ");
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter your ID", WaitAlert().Message);
            // Neither refusal moves off the vehicle ID page.
            Assert.IsType<frmInsuranceVehicleID>(Host.CurrentPage);
        }

        [Fact]
        public void ThirdPartyEstimateConfirmedGivesTheReference()
        {
            OpenInsurance("3rd Party Insurance");
            SubmitVehicle("MCY3321", "920303086677");
            WaitPage<frmInsurance3rdPartyEstimate>();
            // The NCD picker is filled from the vehicle's record. The wait ends once it shows 25,
            // and the vehicle type has been set by then.
            Assert.True(Host.RunUntil(() => "25".Equals(Host.Find<viewPicker>("cboNCD").SelectedItem)));
            Assert.Equal("MOTORCYCLE", Host.Find<viewPicker>("cboVehicleType").SelectedItem);
            Host.Tap("imgNext");

            WaitPage<frmInsurance3rdPartyEstimateResult>();
            // The result page's estimate is the same amount the order below is charged.
            Assert.Equal("MYR 49.99", Host.Find<Label>("lblFinalPrice").Text);
            Host.Tap("cmdSubmit");
            // The reference panel appears only after the submit call returns.
            Assert.True(Host.RunUntil(() => Host.Find<Frame>("pnlReference").IsVisible));
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001")[0];
            // The reference shown is the server's code for the new order.
            Assert.Equal(order.ReferenceCode, Host.Find<Label>("lblReference").Text);
            // Confirming the estimate creates a 3rd-type order already in status C, carrying the
            // estimated amount.
            Assert.Equal(("3rd", "C", 49.99m), (order.OrderType, order.Status, order.Amount));
            Host.Tap("cmdClose");
            WaitPage<frmInsuranceMenu>();
            Assert.Empty(Host.Crashes);
        }

        [Fact]
        public void CompletedOrderOpensItsCoverNote()
        {
            // PKN4455's order is completed, so its detail page hides Cancel.
            OpenOrder("PKN4455");
            Assert.Equal("Completed", Host.Find<viewNameValue>("NVStatus").Value);
            Assert.False(Host.Find<Button>("cmdCancel").IsVisible);

            Host.Tap("Download Cover Note");

            // Host.Opened records what the app handed off to be opened. The entry is the file name
            // followed by the title in brackets.
            Assert.True(Host.RunUntil(() => Host.Opened.Count > 0));
            Assert.EndsWith("CN904.pdf (Cover Note)", Host.Opened[0]);
            // The downloaded cover note is saved under the app's file location, and its content
            // begins with the PDF signature.
            Assert.StartsWith("%PDF", System.IO.File.ReadAllText(SSSetting.GetFileLocation("CN904.pdf", "")));
        }

        [Fact]
        public void NewRequestOrderIsCancelled()
        {
            OpenOrder("BKT5678");
            // BKT5678's order is new, so Download is hidden while Cancel Order is offered.
            Assert.False(Host.Find<Button>("cmdDownload").IsVisible);

            Host.Tap("Cancel Order");
            // Two alerts follow: the confirmation, which is accepted, then the result. After that
            // the page returns to the order list.
            Assert.Equal("Are you sure you want to cancel this order?", WaitAlert(true).Message);
            Assert.Equal("Order Cancelled", WaitAlert().Message);

            WaitPage<frmInsuranceOrderList>();
            // The server marks the cancelled order IO902 with status R.
            Assert.Equal("R", Server.State.InsuranceOrdersOf("D1001").First(o => o.ID == "IO902").Status);
        }

        [Fact]
        public void QuotationConfirmedWithOwnerDetailsGetsTheOrderCode()
        {
            OpenOrder("WXY1234");
            Host.Tap("View Quotation");
            // Tapping the insurer's quotation opens the confirm page for that quotation.
            Host.Tap("Example Takaful");
            WaitPage<frmInsuranceOrderConfirm>();
            Assert.Equal("Example Takaful", Host.Find<viewNameValue>("NVInsuranceCompany").Value);
            Host.Type("txtName", "Wong Mei Ling");
            Host.Type("txtContactNo", "0162233445");
            Host.Type("txtAddressPolicy", "8 Jalan Melati, 81200 Johor Bahru");
            Host.Tap("chkRoadTax");
            Host.Tap("Submit");
            Assert.Equal("Are you sure to confirm this quotation?", WaitAlert(true).Message);
            Assert.Equal("Order Submitted", WaitAlert().Message);

            WaitPage<frmInsuranceOrderList>();
            InsuranceRequestOrder order = Server.State.InsuranceOrdersOf("D1001").First(o => o.ID == "IO901");
            // IO901-2 is the tapped quotation of order IO901, and the order moves to status C.
            Assert.Equal(("C", "IO901-2", false), (order.Status, order.Confirmation.QuotationID, order.Confirmation.WithRoadTax));
            // The refreshed order list must show the order code the server issued, with status C.
            Assert.True(Host.RunUntil(() => Orders().Any(o => o.InsuranceOrderCode == order.Confirmation.OrderCode && o.Status == "C")));
        }

        [Fact]
        public void OrderListLoadsTheNextPageAtItsLastRowWithInsuranceStatuses()
        {
            OpenInsurance("All Orders");
            WaitPage<frmInsuranceOrderList>();
            // The first page of the list holds five orders.
            Assert.True(Host.RunUntil(() => Orders().Count() == 5));

            // Host.Show brings the last row into view, which makes the list fetch its next page.
            // That page adds one order.
            Host.Show();
            Assert.True(Host.RunUntil(() => Orders().Count() == 6));
            Assert.Equal(new[] { "Quoted", "New", "Confirmed", "Completed", "Cancelled", "Completed" }, Orders().Select(o => o.StatusDescription));
            // Only the Quoted and New orders can still be cancelled.
            Assert.Equal(new[] { true, true, false, false, false, false }, Orders().Select(o => o.CanCancel));

            Host.Show();
            // A further fetch returns nothing, and the list says so instead of adding rows.
            Assert.Equal("No more record", WaitAlert().Message);
        }

        /// <summary>
        /// Logs D1001 in, opens the insurance menu and taps the tile with this text. The Check NCD
        /// and 3rd Party tiles are hidden in the menu's XAML, so no text of theirs shows: the tap
        /// goes to the tile itself.
        /// </summary>
        private static void OpenInsurance(string StrTile)
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdInsurance");
            WaitPage<frmInsuranceMenu>();
            // Descendants walks the whole page, so hidden tiles are found too. First fails the
            // test if no tile has this text.
            ViewIconButtonUpDown tile = Descendants(Host.CurrentPage).OfType<ViewIconButtonUpDown>().First(b => b.Text == StrTile);
            if (tile.IsVisible)
                Host.Tap(StrTile);
            else
                Host.Tap(tile);
        }

        /// <summary>Opens All Orders and taps the order of this vehicle.</summary>
        private static void OpenOrder(string StrVehicleNumber)
        {
            OpenInsurance("All Orders");
            WaitPage<frmInsuranceOrderList>();
            // The list loads after the page opens, so the wait ends when the vehicle's row is in.
            // The tap then hits that row's text.
            Assert.True(Host.RunUntil(() => Orders().Any(o => o.VehicleNumber == StrVehicleNumber)));
            Host.Tap(StrVehicleNumber);
            WaitPage<frmInsuranceOrderDetail>();
        }

        /// <summary>The orders the order list shows.</summary>
        private static IEnumerable<SSInsuranceOrderHistory> Orders()
        {
            // ItemsSource is read as a plain IEnumerable and filtered with OfType, so rows of any
            // other type in the list are skipped.
            return ((IEnumerable)Host.Find<ListView>("LstRecord").ItemsSource).OfType<SSInsuranceOrderHistory>();
        }

        /// <summary>
        /// Fills and submits the vehicle ID page. The caller waits for the page that follows, since
        /// that page differs per tile.
        /// </summary>
        private static void SubmitVehicle(string StrNumber, string StrOwnerID)
        {
            WaitPage<frmInsuranceVehicleID>();
            Host.Type("txtVehicleNumber", StrNumber);
            Host.Type("txtID", StrOwnerID);
            Host.Tap("cmdSubmit");
        }
    }
}
