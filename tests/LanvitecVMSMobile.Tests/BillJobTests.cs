using System;
using System.Collections;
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
        public void PayABillTakesTheAmountFromTheBalanceAndOpensTheHistory()
        {
            Host.Output = Console.Out;
            OpenPayee("Utility", "TNB");

            Host.Type("txtReference1", "220011112222");
            Host.Type("txtAmount", "45.5");
            Host.Type("txtRemark", "March");
            Host.Tap("cmdSubmit");
            Assert.Equal("Are you sure to proceed?", WaitAlert(true).Message);
            Assert.StartsWith("Bill payment success", WaitAlert(false).Message);

            WaitPage<frmBillPaymentHistory>();
            BillPayment bill = Server.State.GetBillPayments("D1001")[0];
            Assert.Equal(new object[] { "TNB", "220011112222", 45.5m, "March", "S" }, new object[] { bill.PayeeCode, bill.Reference1, bill.Amount, bill.Remark, bill.Status });
            Assert.Equal(500m - 45.5m, Server.State.GetDealer("D1001").Balance);
        }

        // ---- helpers ----

        /// <summary>Logs D1001 in and opens the bill form of a payee through the category list.</summary>
        private static frmBillPaymentForm OpenPayee(string StrCategory, string StrCode)
        {
            StartApp();
            LogIn("D1001", "pass1234");
            WaitPage<frmMenu2021>();
            Host.Tap("cmdBillPayment");
            WaitPage<frmBillCategory>();
            TapRow("listOperator", o => ((BillPayeeList)o).Heading == StrCategory);
            WaitPage<frmBillPaymentList>();
            if (Host.PendingAlerts.Count > 0)
            {
                WaitAlert(false);
            }
            TapRow("listOperator", o => ((SSBillPayee)o).Code == StrCode);
            return WaitPage<frmBillPaymentForm>();
        }

        /// <summary>Taps the first row of the named list whose item matches, as a finger would.</summary>
        private static void TapRow(string StrList, Func<object, bool> match)
        {
            ListView list = Host.Find<ListView>(StrList);
            int IntGroup = 0;
            foreach (object group in list.ItemsSource)
            {
                if (!list.IsGroupingEnabled && match(group))
                {
                    list.NotifyRowTapped(IntGroup, null);
                    Host.RunUntilIdle();
                    return;
                }
                if (list.IsGroupingEnabled)
                {
                    int IntIndex = ((IList)group).Cast<object>().ToList().FindIndex(o => match(o));
                    if (IntIndex >= 0)
                    {
                        list.NotifyRowTapped(IntGroup, IntIndex, null);
                        Host.RunUntilIdle();
                        return;
                    }
                }
                IntGroup++;
            }
            throw new InvalidOperationException("no matching row in " + StrList);
        }
    }
}
