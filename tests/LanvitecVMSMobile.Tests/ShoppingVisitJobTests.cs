/*
 * Runs the shopping, loan and customer-visit jobs through the host as dealer D1060, and also tests
 * the cart, price-range and visit-grouping types on their own. The page tests tap and type through
 * Host, wait for the next page or alert, then check both what the page shows and what the server
 * state recorded. OpenVisitMenu logs in and opens the visit menu. Field reads controls of pages
 * built in code, which the host cannot find by name.
 */
using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The shopping, loan and customer-visit jobs of a dealer with those features on (D1060), run
    /// from MainActivity against the server stand-in.
    /// </summary>
    public class ShoppingVisitJobTests : AppSession
    {
        [Fact]
        public void ShoppingAddsProductVariantsToTheCart()
        {
            OpenMenu("D1060", "pass6060");
            // A fresh cart keeps units left by an earlier test out of the totals checked below.
            SSGlobal.ShoppingCart = new SSShoppingCart();
            Host.Tap("cmdShopping");
            WaitPage<frmShoppingMain>();

            Host.Tap("Drinks");
            Assert.True(Host.RunUntil(() => Host.Find<StackLayout>("layoutProductCol1").Children.Count > 0));
            Host.Tap("Milk Tea");
            frmShoppingProductDetail detail = WaitPage<frmShoppingProductDetail>();
            // The price label spans the cheapest and the dearest variant, 4.20 ~ 6.90.
            Assert.Equal("4.20 ~ 6.90", Field<Label>(detail, "lblPrice").Text);

            // Two taps on the second variant's plus and one on the first give 3 units: 2 × 6.90 +
            // 4.20 = 18.00.
            Host.Tap("+@1");
            Host.Tap("+@1");
            Host.Tap("+");
            Host.RunUntilIdle();
            Assert.Equal("3", Field<Label>(detail, "lblQuantity").Text);
            Assert.Equal("RM 18.00", Field<Label>(detail, "lblTotalPrice").Text);

            StackLayout layoutImage = Field<StackLayout>(detail, "layoutImage");
            // The product's two images load after the page shows, so the test waits for both of
            // them.
            Assert.True(Host.RunUntil(() => layoutImage.Children.Count == 2));
            Host.Tap("tea_back.png");
            WaitPage<frmImage>();
            Assert.EndsWith("/tea_back.png", ((UriImageSource)Host.Find<Image>("imgImage").Source).Uri.ToString());
            Host.Tap("imgBack");
            WaitPage<frmShoppingProductDetail>();
            Host.Tap("back.png");
            WaitPage<frmShoppingMain>();

            Host.Tap("cartMain");
            WaitPage<frmShoppingCart>();
            Assert.Equal("RM 18.00", Host.Find<Label>("lblSubTotal").Text);
            Host.Tap("-");
            // Minus takes off one 6.90 unit: 18.00 − 6.90 = 11.10, leaving 2 units.
            Assert.Equal("RM 11.10", Host.Find<Label>("lblSubTotal").Text);
            Assert.Equal("2", Host.Find<Label>("lblTotalItem").Text);
            Host.Tap("Delete");
            WaitAlert(true);
            // Deleting the 6.90 line after the confirmation leaves only the 4.20 unit.
            Assert.Equal("RM 4.20", Host.Find<Label>("lblSubTotal").Text);
        }

        [Fact]
        public void LoanAdvertTakesAnApplicationAndRefusesAnEmptyName()
        {
            OpenMenu("D1060", "pass6060");
            Assert.True(Host.RunUntil(() => Host.Find<SSCarousel>("caro2").IsVisible));
            Host.Tap("advert_bravalor.png");

            WaitPage<frmLoanOrderList>();
            Host.Tap("Apply Now");
            WaitPage<frmLoanForm>();
            Host.Type("txtMobile", "0129876543");
            Host.Tap("OK");
            // The first alert is answered with true before the name alert appears, so the empty
            // name is caught only after that answer, and the form stays open.
            WaitAlert(true);
            Assert.Equal("Please enter the applicant's name", WaitAlert().Message);
            Assert.IsType<frmLoanForm>(Host.CurrentPage);

            Host.Type("txtName", "Tan Ah Kow");
            Host.Tap("OK");
            WaitAlert(true);
            Assert.Equal("Successful Submitted", WaitAlert().Message);
            WaitPage<frmLoanOrderList>();
            // Single proves that exactly one order was stored, and it comes from the second
            // submit.
            LoanOrder order = Server.State.LoanOrdersOf("D1060").Single();
            Assert.Equal("Tan Ah Kow", order.Name);
            Assert.Equal("0129876543", order.MobileNumber);
        }

        [Fact]
        public void RegisteringACustomerShowsItsQR()
        {
            OpenVisitMenu();
            Host.Tap("New Customer");
            WaitPage<frmMLCustomerRegister>();
            Host.Type("txtName", "Siti Aminah");
            Host.Type("txtContact", "0171234567");
            Host.Type("txtIC", "900101-10-1234");
            Host.Tap("cmdSubmit");

            WaitPage<frmMLCustomerRegisterImage>();
            Host.Tap("cmdTakePhoto");
            // The photo button first raises a choice, which is answered with Take Photo, before
            // the image is taken.
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0));
            Host.Answer("Take Photo");
            Host.RunUntilIdle();
            Host.Tap("cmdSubmit");

            WaitPage<frmMLCustomerQRDisplay>();
            MLCustomer customer = Server.State.Customers.Single(c => c.Name == "Siti Aminah");
            Assert.Equal("900101-10-1234", customer.IC);
            Assert.NotEqual("", customer.ImageBase64);
            // The QR code shown on the page decodes to the new customer's GUID on the server.
            Assert.Equal(customer.CustomerGUID, Host.ReadQR((StreamImageSource)Host.Find<Image>("imgQR").Source));
            Host.Tap("cmdDone");
            WaitPage<frmMLMenu>();
        }

        [Fact]
        public void CheckInRecordsTheScannedCustomersVisitWithItsTemperature()
        {
            OpenVisitMenu();
            Host.Tap("Customer Visit");
            WaitPage<frmMLCustomerScan>();
            Host.Scan("9C0A1E20-0000-4000-8000-000000000002");

            WaitPage<frmMLCustomerInfo>();
            // The customer's details load after the page opens, so the test waits for the name
            // before reading the contact.
            Assert.True(Host.RunUntil(() => Host.Find<Label>("lblName").Text == "Nurul Huda"));
            Assert.Equal("0193334444", Host.Find<Label>("lblContact").Text);
            Host.Find<Picker>("cboTemperature").SelectedItem = "36.6";
            Host.Tap("Confirm");

            Assert.Equal("Visit has been recorded", WaitAlert().Message);
            WaitPage<frmMLMenu>();
            MLVisit visit = Server.State.VisitsTo("D1060").Last();
            Assert.Equal("9C0A1E20-0000-4000-8000-000000000002", visit.CustomerGUID);
            // The picker text 36.6 is stored on the visit as the decimal 36.6.
            Assert.Equal(36.6m, visit.Temperature);
        }

        [Fact]
        public void VisitRecordsOfARangeAreGroupedByDayNewestFirst()
        {
            OpenVisitMenu();
            Host.Tap("Visit History");
            WaitPage<frmMLCustomerVisitRecord>();
            Host.Type("dpStart", "2024-03-01");
            Host.Type("dpEnd", "2024-03-31");
            Host.Tap("Get Report !");

            ListView lstRecord = Host.Find<ListView>("lstRecord");
            Assert.True(Host.RunUntil(() => lstRecord.ItemsSource is ListOfVisitRecordList));
            ListOfVisitRecordList groups = (ListOfVisitRecordList)lstRecord.ItemsSource;
            // Within the range, the 5th comes before the 4th, with one and two visits. The record
            // on the 5th shows - as its temperature.
            Assert.Equal(new[] { "2024-03-05", "2024-03-04" }, groups.Select(g => g.Heading));
            Assert.Equal(new[] { 1, 2 }, groups.Select(g => g.TotalVisits));
            Assert.Equal("-", groups[0][0].Temperature);
            Assert.Equal(new[] { "Nurul Huda", "Wong Kar Wai" }, groups[1].Select(r => r.Name));
        }

        [Fact]
        public void ShoppingAndVisitTilesFollowTheDealersFeatures()
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            // D1001 has neither feature, so both tiles stay hidden.
            Assert.False(Host.Find<View>("cmdShopping").IsVisible);
            Assert.False(Host.Find<View>("cmdVisit").IsVisible);

            OpenMenu("D1060", "pass6060");
            // Logging in again as D1060 shows both tiles.
            Assert.True(Host.Find<View>("cmdShopping").IsVisible);
            Assert.True(Host.Find<View>("cmdVisit").IsVisible);
        }

        [Fact]
        public void RegisterNeedsAContactAndAPhoto()
        {
            OpenVisitMenu();
            Host.Tap("New Customer");
            WaitPage<frmMLCustomerRegister>();
            Host.Type("txtName", "Ali");
            Host.Tap("cmdSubmit");
            // The contact is checked on the first page, before the photo page opens.
            Assert.Equal("Please enter customer contact", WaitAlert().Message);

            Host.Type("txtContact", "0131112222");
            Host.Tap("cmdSubmit");
            WaitPage<frmMLCustomerRegisterImage>();
            Host.Tap("cmdSubmit");
            Assert.Equal("Please take a photo of the customer's IC", WaitAlert().Message);
            Assert.IsType<frmMLCustomerRegisterImage>(Host.CurrentPage);
            // A photo submit that is refused stores no customer.
            Assert.DoesNotContain(Server.State.Customers, c => c.Name == "Ali");
        }

        [Fact]
        public void UnknownCustomerQRIsRefusedAndTheVisitMenuShows()
        {
            OpenVisitMenu();
            Host.Tap("Customer Visit");
            WaitPage<frmMLCustomerScan>();
            Host.Scan("NOT-A-CUSTOMER");

            // A code that matches no customer gives an alert and goes back to the visit menu, not
            // on to the info page.
            Assert.Equal("Customer not found", WaitAlert().Message);
            WaitPage<frmMLMenu>();
        }

        [Fact]
        public void CartCountsLinesApartFromUnitsAndMinusStopsAtZeroKeepingTheLine()
        {
            SSShoppingCart cart = new SSShoppingCart();
            SSShopping.SSShoppingProductDetail small = new SSShopping.SSShoppingProductDetail { GUID = "a", Price = 4.20m };
            SSShopping.SSShoppingProductDetail large = new SSShopping.SSShoppingProductDetail { GUID = "B", Price = 6.90m };
            cart.AddProduct(small);
            cart.AddProduct(large);
            cart.AddProduct(large);
            // TotalQuantity counts lines (2) and TotalItem counts units (3): 4.20 + 2 × 6.90 =
            // 18.00.
            Assert.Equal(2, cart.TotalQuantity);
            Assert.Equal(3, cart.TotalItem);
            Assert.Equal("RM 18.00", cart.TotalPriceRM);

            // Removing by A finds the line added as a, so the lookup ignores case. The second
            // removal finds the quantity already at zero and leaves it there.
            cart.RemoveProduct("A");
            cart.RemoveProduct("A");

            Assert.Equal(0, cart.FindProductCart("a").Quantity);
            // The emptied line stays in the cart, so there are still two lines, while units fall
            // to 2 and the price to 2 × 6.90 = 13.80.
            Assert.Equal(2, cart.TotalQuantity);
            Assert.Equal(2, cart.TotalItem);
            Assert.Equal("RM 13.80", cart.TotalPriceRM);
        }

        [Fact]
        public void PriceRangeIsOnePriceWhenAllVariantsCostTheSame()
        {
            SSShopping.SSShoppingProduct product = new SSShopping.SSShoppingProduct();
            product.Details.Add(new SSShopping.SSShoppingProductDetail { Price = 1234.5m });
            product.Details.Add(new SSShopping.SSShoppingProductDetail { Price = 1234.5m });
            // When every variant costs the same, a single price is shown, with digit grouping and
            // two decimals.
            Assert.Equal("1,234.50", product.ProductPriceRange);

            product.Details.Add(new SSShopping.SSShoppingProductDetail { Price = 0.5m });
            // A cheaper variant turns the label into lowest ~ highest.
            Assert.Equal("0.50 ~ 1,234.50", product.ProductPriceRange);
        }

        [Fact]
        public void VisitRecordsJoinTheFirstGroupOfTheirDayInFirstSeenOrder()
        {
            ListOfVisitRecordList groups = new ListOfVisitRecordList();
            foreach (int IntDay in new[] { 5, 4, 5 })
            {
                groups.Add(new SSObjectVisitRecord { Time = new System.DateTime(2024, 3, IntDay, 10, 0, 0) });
            }
            // The second record of the 5th joins that day's existing group instead of starting a
            // third group, and groups keep the order in which their day first appeared.
            Assert.Equal(new[] { "2024-03-05", "2024-03-04" }, groups.Select(g => g.Heading));
            Assert.Equal(new[] { 2, 1 }, groups.Select(g => g.TotalVisits));
        }

        /// <summary>
        /// Logs in as D1060, whose features include the visit tile, and waits for the visit menu.
        /// </summary>
        private static void OpenVisitMenu()
        {
            OpenMenu("D1060", "pass6060");
            Host.Tap("cmdVisit");
            WaitPage<frmMLMenu>();
        }

        /// <summary>A control of a page built in code (no XAML names), by its field name.</summary>
        private static T Field<T>(Page page, string StrName)
        {
            // GetField with NonPublic and Instance finds private fields declared on the page's own
            // runtime type. An unknown name gives null, so GetValue then throws, and a wrong T
            // fails the cast.
            return (T)page.GetType().GetField(StrName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
        }
    }
}
