using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidHost;
using Lanvitec.VMS.Mobile;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The bill payment jobs, from the menu of a dealer logged in, against the server stand-in.
    /// </summary>
    public class BillJobTests : AppSession
    {
        [Fact]
        public void PayABillScannedFromItsBarcodeTakesTheAmountFromTheBalance()
        {
            OpenPayee("Utility", "Tenaga Nasional");
            Host.Tap("imgScanner1");
            // The asserts expect the account 220012345678, the first twelve characters of this
            // text, and the amount 45.50, matching the trailing 04550 as sen.
            WaitPage<ZXing.Net.Mobile.Forms.ZXingScannerPage>().RaiseScanResult(new ZXing.Result("2200123456781234567890123" + "04550", null, null, ZXing.BarcodeFormat.CODE_128));
            WaitPage<frmBillPaymentForm>();
            Assert.Equal("45.50", Host.Find<viewEntry>("txtAmount").Text);

            Host.Type("txtRemark", "March");
            Host.Tap("cmdSubmit");
            // Two alerts follow the submit: the confirmation, accepted, then the result. The
            // result is answered with false, whereas answering true prints a receipt, as the print
            // test below shows.
            Assert.Equal("Are you sure to proceed?", WaitAlert(true).Message);
            Assert.StartsWith("Bill payment success", WaitAlert(false).Message);

            WaitPage<frmBillPaymentHistory>();
            BillPayment bill = Server.State.GetBillPayments("D1001")[0];
            Assert.Equal(new object[] { "TNB", "220012345678", 45.5m, "March", "S" }, new object[] { bill.PayeeCode, bill.Reference1, bill.Amount, bill.Remark, bill.Status });
            // The 45.50 comes off D1001's 500 and the payee's 0.30 rebate is added back: 500 -
            // 45.50 + 0.30 = 454.80.
            Assert.Equal(500m - 45.5m + 0.30m, Server.State.GetDealer("D1001").Balance);
            // The lock keeps the server's thread from changing Transactions while it is searched;
            // the rebate is recorded as that transaction's profit.
            lock (Server.State.Sync) Assert.Equal(0.30m, Server.State.Transactions.Single(t => t.ID == bill.BillID).Profit);
        }

        [Fact]
        public void FormRefusesAMissingOrShortReferenceAMissingAmountAndAnAmountOverTheBalance()
        {
            OpenPayee("Utility", "Tenaga Nasional");
            // The checks come in this order: reference missing, amount missing, then reference
            // length. So the short reference is reported only once an amount is in.
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter Account No", WaitAlert().Message);
            Host.Type("txtReference1", "2200");
            Host.Tap("cmdSubmit");
            Assert.Equal("Please enter amount", WaitAlert().Message);
            // 600 is over D1001's 500, but that is refused only after the length check passes and
            // the confirmation is accepted.
            Host.Type("txtAmount", "600");
            Host.Tap("cmdSubmit");
            Assert.Equal("Account No must be 12 characters", WaitAlert().Message);

            Host.Type("txtReference1", "220012345678");
            Host.Tap("cmdSubmit");
            WaitAlert(true);
            Assert.Equal("Insufficient balance", WaitAlert().Message);
            // The refusal leaves the form open and no 600 payment on the server.
            Assert.IsType<frmBillPaymentForm>(Host.CurrentPage);
            Assert.Empty(Server.State.GetBillPayments("D1001").Where(b => b.Amount == 600m));
        }

        [Fact]
        public void ValidatingPayeeShowsTheAccountNameTheServerHoldsForTheReference()
        {
            OpenPayee("TV", "Astro");

            // Typing a full reference starts the lookup without any button being tapped.
            Host.Type("txtReference1", "123456789012");
            Assert.True(Host.RunUntil(() => Host.Find<Label>("lblAccountName").IsVisible));
            Assert.Equal("Tan Ah Kow", Host.Find<Label>("lblAccountName").Text);

            // An unknown reference raises an alert and hides the name shown for the previous one.
            Host.Type("txtReference1", "000000000000");
            Assert.Equal("Account 000000000000 not found", WaitAlert().Message);
            Assert.False(Host.Find<Label>("lblAccountName").IsVisible);
        }

        [Fact]
        public void FavouritePayeesStandOnTopTheLastFavouredFirst()
        {
            OpenCategories();
            Favour("Utility", "Favourite");
            Favour("TV", "Favourite");

            ListOfBillPayee groups = (ListOfBillPayee)Host.Find<ListView>("listOperator").ItemsSource;
            // The favourite group comes first and the other categories keep their order.
            Assert.Equal(new[] { "Favourite", "Utility", "TV" }, groups.Select(g => g.Heading));
            // ASTRO, favoured last, stands before TNB.
            Assert.Equal(new[] { "ASTRO", "TNB" }, groups[0].Select(p => p.Code));

            // Remove on the favourite group's first payee drops ASTRO, leaving only TNB in the
            // saved list.
            Favour("Favourite", "Remove");
            Assert.Equal(new[] { "TNB" }, SSSetting.SETTING_BILLPAYMENT_TOP_LIST);
        }

        [Fact]
        public void HistoryPagesToOlderPaymentsAndOpensAPaymentsDetail()
        {
            ListView list = OpenHistory();
            Assert.Equal(new[] { "BP000006", "BP000005", "BP000004", "BP000003", "BP000002" }, Payments(list).Select(p => p.Reference));

            Host.Show();
            // Once the list is shown, the sixth and oldest payment is expected to load.
            Assert.True(Host.RunUntil(() => Payments(list).Count() == 6));
            Assert.Equal("BP000001", Payments(list).Last().Reference);
            // Showing it again and running to idle must not add rows: six is the whole history.
            Host.Show();
            Host.RunUntilIdle();
            Assert.Equal(6, Payments(list).Count());
            SavePrinter();
            Host.Tap("Print");
            WaitAlert(true);
            // The receipt is for the newest payment, with the agent line directly above the
            // reference line.
            Assert.Contains("Agent : 0123456701\r\n    Ref   : BP000006", WaitReceipt());

            // Tapping the reference text opens that payment's detail, here a failed Astro payment
            // with its reason in brackets.
            Host.Tap("123456789012");
            WaitPage<frmBillPaymentDetail>();
            Assert.Equal("Astro", Host.Find<Label>("lblName").Text);
            Assert.Equal("RM 99.90", Host.Find<viewNameValue>("NVAmount").Value);
            Assert.Equal("Failed (Payee timeout)", Host.Find<viewNameValue>("NVStatus").Value);
        }

        [Fact]
        public void CancelFromTheHistoryGivesTheAmountBackWhileThePaymentIsNotPosted()
        {
            OpenPayee("Utility", "Air Selangor");
            Host.Type("txtReference1", "3300998877");
            Host.Type("txtAmount", "20");
            Host.Tap("cmdSubmit");
            WaitAlert(true);
            // The result alert is dismissed without printing and the app moves on to the history.
            WaitAlert(false);
            ListView list = WaitHistory();

            Host.Tap("Cancel");
            WaitAlert(true);
            Assert.Equal("Bill Cancelled!", WaitAlert().Message);
            // The list is waited on until it has rows and its first, the payment just cancelled,
            // shows status F.
            Assert.True(Host.RunUntil(() => Payments(list).Any() && Payments(list).First().Status == "F"));
            Assert.Equal("Cancelled", Payments(list).First().Reason);
            // The full 20 and the rebate are reversed, leaving D1001 at its starting 500.
            Assert.Equal(500m, Server.State.GetDealer("D1001").Balance);
        }

        [Fact]
        public void CancelOfAPostedPaymentIsRefusedWithTheServersReason()
        {
            OpenHistory();

            Host.Tap("Cancel");
            WaitAlert(true);

            Assert.Equal("Bill payment BP000006 can no longer be cancelled", WaitAlert().Message);
            Assert.Equal("S", Server.State.GetBillPayments("D1001")[0].Status);
        }

        [Fact]
        public void PrintReceiptFromThePaymentResultWithItsQR()
        {
            OpenPayee("Utility", "Air Selangor");
            SavePrinter();
            Host.Type("txtReference1", "3300998877");
            Host.Type("txtAmount", "0.5");
            Host.Tap("cmdSubmit");
            WaitAlert(true);

            // Accepting the result alert, instead of answering false as above, sends the receipt
            // to the printer.
            WaitAlert(true);

            string StrReceipt = WaitReceipt();
            BillPayment bill = Server.State.GetBillPayments("D1001")[0];
            Assert.Equal(0.5m, bill.Amount);
            Assert.Contains("Ref   : " + bill.Reference, StrReceipt);
            Assert.Contains("Air Selangor", StrReceipt);
            Assert.Contains("Ref 1 : 3300998877", StrReceipt);
            Assert.Contains("RM 0.50", StrReceipt);
            Assert.Contains("Scan QR to check status!", StrReceipt);
        }

        [Fact]
        public void PrintReceiptFromTheDetailLeavesTheQROutWhenTheSettingsSaySo()
        {
            OpenHistory();
            SavePrinter();
            // The QR setting is switched off in the app directly before the detail is opened.
            SSSetting.SETTING_RECEIPT_SHOULD_PRINT_QRCODE = false;
            Host.Tap("3300445566");
            WaitPage<frmBillPaymentDetail>();

            // The print button is found by its image file name.
            Host.Tap("print.png");
            WaitAlert(true);

            string StrReceipt = WaitReceipt();
            Assert.Contains("Ref 1 : 3300445566", StrReceipt);
            Assert.Contains("RM 25.50", StrReceipt);
            Assert.DoesNotContain("Scan QR", StrReceipt);
        }

        // ---- helpers ----

        /// <summary>What the printer received, once it has received something.</summary>
        private static string WaitReceipt()
        {
            // SavePrinter gave a new file name, so a non-empty file can only hold this test's
            // receipt.
            Assert.True(Host.RunUntil(() => File.Exists(Host.PrinterFile) && new FileInfo(Host.PrinterFile).Length > 0, 15000), "nothing printed");
            // Under ASCII, bytes above 127 become question marks; the asserts look only at plain
            // text.
            return System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Host.PrinterFile));
        }

        /// <summary>Logs D1001 in and opens the bill categories from the menu.</summary>
        private static void OpenCategories()
        {
            // Unlike AppSession.OpenMenu, this waits only for the menu page, not for the splash's
            // product lists.
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdBillPayment");
            WaitPage<frmBillCategory>();
        }

        private static void OpenList(string StrCategory)
        {
            Host.Tap(StrCategory);
            WaitPage<frmBillPaymentList>();
            // An alert already pending when the list settles is dismissed with false; the list may
            // open without one.
            if (Host.PendingAlerts.Count > 0)
            {
                WaitAlert(false);
            }
        }

        /// <summary>Opens the bill form of a payee through the category list.</summary>
        private static void OpenPayee(string StrCategory, string StrName)
        {
            OpenCategories();
            OpenList(StrCategory);
            Host.Tap(StrName);
            WaitPage<frmBillPaymentForm>();
        }

        /// <summary>Swipes the first payee of a category that offers the swipe item, invokes it, goes back.</summary>
        private static void Favour(string StrCategory, string StrItem)
        {
            OpenList(StrCategory);
            // StrItem is the text of the action offered on the payee.
            Host.Tap(StrItem);
            Host.Tap("imgBack");
            WaitPage<frmBillCategory>();
        }

        private static ListView OpenHistory()
        {
            OpenCategories();
            Host.Tap("imgHistory");
            return WaitHistory();
        }

        private static ListView WaitHistory()
        {
            WaitPage<frmBillPaymentHistory>();
            ListView list = Host.Find<ListView>("LstRecord");
            // At least one payment row means the first page has arrived before the caller reads
            // it.
            Assert.True(Host.RunUntil(() => Payments(list).Any()));
            return list;
        }

        private static IEnumerable<SSBillPaymentHistory> Payments(ListView list)
        {
            // The list also holds rows that are not payments, which IsItem excludes, so counts and
            // First or Last see payments only.
            return list.ItemsSource.OfType<SSBillPaymentHistory>().Where(p => p.IsItem);
        }
    }
}
