// Part of the backend server stand-in: the dealer module's loan function (the Bravalor advert's
// application form, frmLoanForm).
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed partial class DealerModule
    {
        partial void RegisterLoan()
        {
            Functions["SubmitLoanBravalor"] = Logged(SubmitLoanBravalor);
        }

        /// <summary>
        /// Fields: Name, MobileNumber (the applicant's). Both are required; the number is digits
        /// only, 10 or 11 of them. The application is kept with a new order ID. Data.OrderID s.
        /// </summary>
        private Reply SubmitLoanBravalor(FormData form, Dealer dealer)
        {
            string name = form.Get("Name").Trim();
            string mobile = ServerState.NormalizeNumber(form.Get("MobileNumber"));
            if (name.Length == 0)
            {
                return Reply.Fail("Please enter the applicant's name");
            }
            if (mobile.Length < 10 || mobile.Length > 11 || !mobile.All(char.IsDigit))
            {
                return Reply.Fail("Invalid mobile number");
            }
            LoanOrder order = new LoanOrder
            {
                OrderID = "BRV" + State.Now.ToString("yyMMdd", CultureInfo.InvariantCulture) + (State.LoanOrders.Count + 1).ToString("0000", CultureInfo.InvariantCulture),
                UserID = dealer.UserID,
                Name = name,
                MobileNumber = mobile,
                Time = State.Now,
            };
            State.LoanOrders.Add(order);
            return Reply.Ok(new JsonObject { ["OrderID"] = order.OrderID });
        }
    }
}
