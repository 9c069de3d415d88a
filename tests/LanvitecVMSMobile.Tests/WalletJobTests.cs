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
            // Tapping top-up opens a sheet titled Select Topup Method, which is answered with
            // Bank-In.
            Assert.Equal("Select Topup Method", WaitAlert("Bank-In").Title);
            WaitPage<frmBankIn>();
            // Two bank-ins are listed before the new one is added.
            Assert.True(BankInsListed(2));

            Host.Tap("mnuNew");
            WaitPage<frmBankInForm>();
            Host.Pick("cboPicker", 1);
            Host.Tap("cmdSubmit");
            // With a bank picked but no amount typed, the submit is refused.
            Assert.Equal("Please enter valid amount", WaitAlert().Message);

            Host.Type("txtAmount", "150.50");
            Host.Type("txtReference", "CIMB555");
            Host.Type("txtRemark", "Counter");
            Host.Tap("cmdSubmit");
            Assert.Equal("Are you sure?", WaitAlert(true).Message);
            // After the confirmation, the server's reply brings the Completed alert and the page
            // goes back to the history.
            Assert.Equal("Completed", WaitAlert().Message);
            WaitPage<frmBankIn>();
            Assert.True(BankInsListed(3));

            // The new record is first in the list, so picking index 0 opens it.
            Host.Pick("lstBankIn", 0);
            Host.RunUntilIdle();
            WaitPage<frmBankInResult>();
            Assert.Equal("Pending Approval", Host.Find<viewNameValue>("nvStatus").Value);
            Assert.Equal("CIMB Bank (Bank-In)", Host.Find<viewNameValue>("nvPaymentMethod").Value);
            Assert.Equal("CIMB555", Host.Find<viewNameValue>("nvReference").Value);
            // A manual bank-in waits for approval, so the balance stays at 500.
            Assert.Equal(500m, Server.State.GetDealer("D1001").Balance);
        }

        [Fact]
        public void GatewayBankInWaitsUnpaidUntilTheGatewayPays()
        {
            OpenMenu();
            Host.Tap("imgTopup");
            WaitAlert("iPay88");
            WaitPage<frmBankInGateway>();
            // The gateway adds a 1.50% service fee.
            Assert.Equal("Service Fee 1.50% will be included", Host.Find<Label>("lblPercentage").Text);

            Host.Type("txtAmount", "100");
            Host.Type("txtEmail", "ali@mail.example");
            Host.Find<CheckBox>("chkAgree").IsChecked = true;
            Host.Tap("cmdSubmit");
            Assert.Equal("Are you sure to proceed?", WaitAlert(true).Message);
            WaitPage<frmBankInPaymentGateway>();
            // The gateway page loads a URL that ends with the session token as tid.
            Assert.EndsWith("?tid=" + SSGlobal.Token, ((UrlWebViewSource)Host.Find<WebView>("web").Source).Url);

            // Nothing has paid during 5000 of host time, so the page keeps waiting and the balance
            // is unchanged.
            Host.RunFor(5000);
            Assert.IsType<frmBankInPaymentGateway>(Host.CurrentPage);
            Assert.Equal(500m, Server.State.GetDealer("D1001").Balance);

            Assert.NotNull(Server.State.PayGatewayBankIn("D1001"));
            // Once the server marks the bank-in paid, the page moves to the result on its own.
            WaitPage<frmBankInResult>();
            Assert.Equal("Approved", Host.Find<viewNameValue>("nvStatus").Value);
            // The fee is 1.50% of 100 = 1.50, and the balance rises by the full 100, to 600.
            Assert.Equal("1.50", Host.Find<viewNameValue>("nvProcessingFee").Value);
            Assert.Equal(600m, Server.State.GetDealer("D1001").Balance);
        }

        [Fact]
        public void DuitNowQrShowsTheServersQrImage()
        {
            OpenMenu();
            Host.Tap("imgTopup");
            WaitAlert("DuitNow QR");

            WaitPage<frmJomPay>();
            Assert.True(Host.Find<StackLayout>("layoutQR").IsVisible);
            Uri uri = ((UriImageSource)Host.Find<Image>("imgQR").Source).Uri;
            // The QR image is served from the app's domain.
            Assert.Equal(SSSetting.SETTING_DOMAIN + "/vms/image/duitnowqr.png", uri.ToString());
            byte[] png = new System.Net.Http.HttpClient().GetByteArrayAsync(uri).Result;
            // Bytes 1 to 3 of a PNG file's signature read PNG, so the download is a PNG image.
            Assert.Equal("PNG", Encoding.ASCII.GetString(png, 1, 3));
        }

        [Fact]
        public void TransferToADownlineMovesBothBalancesAndIsListed()
        {
            OpenAccount();
            Host.Tap("Dealers");
            WaitPage<frmDealerList>();
            Assert.True(Host.RunUntil(() => Host.Find<ListView>("lstDealer").ItemsSource != null), "no downline listed");
            Host.Type("txtSearch", "raju");
            Host.Tap("imgSearch");
            Host.RunUntilIdle();
            // The search for raju leaves Raju Telco first in the list.
            Host.Pick("lstDealer", 0);
            Host.RunUntilIdle();
            WaitPage<frmDealerTransfer>();
            Assert.Equal("Raju Telco", Host.Find<Label>("lblDealer").Text);

            Host.Type("txtAmount", "500.01");
            Host.Tap("cmdSubmit");
            WaitAlert(true);
            // 500.01 is one cent more than the 500 balance, so the transfer is refused.
            Assert.Equal("Insufficient balance", WaitAlert().Message);

            Host.Type("txtAmount", "120");
            Host.Tap("cmdSubmit");
            WaitAlert(true);
            Assert.Equal("Successful", WaitAlert().Message);
            WaitPage<frmTransactionList>();
            SSTransaction first = Rows().First();
            Assert.Equal("Transfer to Raju Telco (D1004)", first.Description);
            Assert.Equal(-120m, first.Value);
            Assert.Equal(380m, Server.State.GetDealer("D1001").Balance);
            // 120 moves from D1001 (500 → 380) to D1004, which ends at 120, and the newest
            // transaction row shows it as −120.
            Assert.Equal(120m, Server.State.GetDealer("D1004").Balance);
        }

        [Fact]
        public void TransactionsListTheBalanceMovementsNewestFirstAndFilter()
        {
            OpenAccount();
            Host.Tap("Transactions");
            WaitPage<frmTransactionList>();

            SSTransaction[] rows = Rows();
            // OrderByDescending is stable, so comparing offsets checks that the rows already come
            // newest first, with rows of equal time left in the order listed.
            Assert.Equal(rows.OrderByDescending(r => r.Time).Select(r => r.Offset), rows.Select(r => r.Offset));
            // Spending shows as a negative value and a bank-in as a positive one, and T-W004 is
            // not listed.
            Assert.Equal(-9.70m, rows.Single(r => r.Description == "Flexi Maxis T-W008").Value);
            Assert.Equal(100m, rows.Single(r => r.Description == "Bank-In Maybank MBB1234567").Value);
            Assert.DoesNotContain(rows, r => r.Description.Contains("T-W004"));

            Host.Type("txtSearch", "bank-in");
            Host.Tap("imgSearch");
            Host.RunUntilIdle();
            // The lower-case search still finds the Bank-In row, and only that row.
            Assert.Equal("Bank-In Maybank MBB1234567", Rows().Single().Description);
        }

        [Fact]
        public void TransactionsPageOnByTimeAndOffsetWithoutRepeats()
        {
            lock (Server.State.Sync)
            {
                // Two a second, so the second page starts inside a second the first page ended in.
                for (int i = 0; i < 31; i++)
                {
                    // i / 2 gives seconds 0, 0, 1, 1, … 15 for the 31 rows.
                    Server.State.Transactions.Add(new Transaction { ID = "T-P" + i, UserID = "D1001", Time = new DateTime(2024, 4, 1, 9, 0, i / 2), Type = "Flexi", ProductName = "Digi", Amount = 5 });
                }
            }
            OpenAccount();
            Host.Tap("Transactions");
            WaitPage<frmTransactionList>();
            // The first page holds 20 rows.
            Assert.Equal(20, Rows().Length);

            int total;
            // total counts all of D1001's movements: the 31 added here and any that were already
            // there.
            lock (Server.State.Sync) total = Server.State.Movements("D1001").Count;
            // Reading the rows scrolls the last into view, which loads the next page (waited for,
            // as a reply may come after the idle window); once all are in, a further page would repeat.
            for (int count = Rows().Length; count < total; count = Rows().Length)
            {
                Host.Show();
                Assert.True(Host.RunUntil(() => Rows().Length > count, 15000));
            }
            Host.Show();
            Host.RunUntilIdle();
            lock (Server.State.Sync)
            {
                // The list must equal every movement, newest first, with none missing and none
                // repeated.
                Assert.Equal(Server.State.Movements("D1001").Select(m => m.Description).Reverse(), Rows().Select(r => r.Description));
            }
        }

        [Fact]
        public void FlexiSalesReportTotalsPerDealerAndPrints()
        {
            // A top-up of 5 by D1004 on the 5th is added inside the report range.
            lock (Server.State.Sync) Server.State.AddTopup(new Topup { UserID = "D1004", Time = new DateTime(2024, 3, 5, 12, 0, 0), Number = "0171234567", Amount = 5, Product = Server.State.FindProduct("MAXIS5") });
            OpenAccount();
            SavePrinter();
            Host.Tap("Reports");
            WaitPage<frmReport>();
            Host.Tap("Local & International Topup");
            WaitPage<frmReportSales>();
            Host.Find<DatePicker>("dpStart").Date = new DateTime(2024, 3, 4);
            Host.Find<DatePicker>("dpEnd").Date = new DateTime(2024, 3, 6);
            Host.Tap("Get Report !");

            SSSalesReport[] dealers = ReportRows();
            // The dealers are listed by name, each with its own total sales.
            Assert.Equal(new[] { "Ahmad Trading", "Kedai Telefon Ali", "Raju Telco" }, dealers.Select(d => d.Name));
            Assert.Equal(new[] { 60m, 0m, 10m }, dealers.Select(d => d.TotalSales));
            Assert.Equal(1.80m, dealers[0].TotalProfit);

            Host.Pick("lstRecord", 0);
            Host.RunUntilIdle();
            WaitPage<frmReportSalesDetail>();
            // Only what the printer writes after this offset is read, so earlier output in the
            // file is ignored.
            long start = File.Exists(Host.PrinterFile) ? new FileInfo(Host.PrinterFile).Length : 0;
            Host.Tap("cmdPrint");
            Assert.Equal("Do you want to print this report?", WaitAlert(true).Message);

            // Printing runs after the confirmation, and Thank you very much! marks the end of the
            // slip.
            Assert.True(Host.RunUntil(() => Printed(start).Contains("Thank you very much!"), 15000), "nothing printed");
            string slip = Printed(start);
            Assert.Contains("Sales Report (Flexi)", slip);
            Assert.Contains("Date From : 2024-03-04", slip);
            // Figures are padded to fixed columns and lines end with CRLF.
            Assert.Contains("Total Sales  : RM 60\r\n", slip);
            Assert.Contains("Maxis             2           40\r\n", slip);
        }

        [Fact]
        public void SalesReportAsksForTheWholeLastDayAndAtMostThirtyDays()
        {
            OpenAccount();
            Host.Tap("Reports");
            WaitPage<frmReport>();
            Host.Tap("Local & International Topup");
            WaitPage<frmReportSales>();
            Host.Find<DatePicker>("dpStart").Date = new DateTime(2024, 2, 1);
            Host.Find<DatePicker>("dpEnd").Date = new DateTime(2024, 3, 5);
            Host.Tap("Get Report !");
            // 1 February to 5 March 2024 spans 33 days, counting the leap-year 29 February, which
            // is over the limit.
            Assert.Equal("Maximum 30 days", WaitAlert().Message);

            Host.Find<DatePicker>("dpStart").Date = new DateTime(2024, 3, 5);
            Host.Tap("Get Report !");
            SSSalesReport mine = ReportRows()[0];
            Assert.Equal(30m, mine.TotalSales);
            // With start and end both on 5 March, the request ends at midnight on the 6th, so the
            // whole last day is counted.
            Assert.Equal(new DateTime(2024, 3, 6), mine.DateTo);
        }

        /// <summary>
        /// Opens the account page from the main menu after OpenMenu's default login.
        /// </summary>
        private static frmAccount OpenAccount()
        {
            OpenMenu();
            Host.Tap("cmdAccount");
            return WaitPage<frmAccount>();
        }

        /// <summary>The transactions listed (header rows left out), once the first page is in.</summary>
        private static SSTransaction[] Rows()
        {
            ListView list = Host.Find<ListView>("LstRecord");
            Assert.True(Host.RunUntil(() => list.ItemsSource.OfType<SSTransaction>().Any()), "no transactions listed");
            return list.ItemsSource.OfType<SSTransaction>().ToArray();
        }

        /// <summary>The report's dealers, once the page has the server's reply.</summary>
        private static SSSalesReport[] ReportRows()
        {
            ListView list = Host.Find<ListView>("lstRecord");
            Assert.True(Host.RunUntil(() => list.ItemsSource != null), "no report listed");
            // The report's ItemsSource is a list of groups, and SelectMany flattens it into
            // dealers in list order.
            return ((ListOfSalesReport)list.ItemsSource).SelectMany(g => g).ToArray();
        }

        /// <summary>Whether the bank-in history lists this many records once the page's reply is in.</summary>
        private static bool BankInsListed(int IntCount)
        {
            // Before the reply arrives, ItemsSource is null, so the count is null and the wait
            // goes on.
            return Host.RunUntil(() => Host.Find<ListView>("lstBankIn").ItemsSource?.Cast<object>().Count() == IntCount);
        }

        private static string Printed(long IntFrom)
        {
            // ReadWrite sharing lets the file be read while the printer side may still hold it
            // open for writing. OpenOrCreate gives an empty read when nothing has been printed
            // yet.
            using (FileStream stream = new FileStream(Host.PrinterFile, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = IntFrom;
                // Only the bytes from IntFrom to the end are decoded, as ASCII.
                return Encoding.ASCII.GetString(new BinaryReader(stream).ReadBytes((int)(stream.Length - IntFrom)));
            }
        }
    }
}
