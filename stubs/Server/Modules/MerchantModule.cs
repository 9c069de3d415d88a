// Part of the backend server stand-in: /function/mylokasi/merchant.asmx, the customer-visit
// (MyLokasi) module of SSWebServiceModuleMerchant. Every function is a logged call (Token,
// Reference, Hash appended by SSWebServiceModuleLogged) and needs the dealer's Visit feature.
// RegisterCustomerInfo adds a customer, GetCustomerInfo reads one back from its QR (the
// CustomerGUID), SetCustomerVisit checks it in at the dealer, GetCustomerVisitRecord lists the
// dealer's visits.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server.Modules
{
    public sealed class MerchantModule : ServiceModule
    {
        public MerchantModule(ServerState state) : base(state)
        {
            Functions["RegisterCustomerInfo"] = Logged(RegisterCustomerInfo);
            Functions["GetCustomerInfo"] = Logged(GetCustomerInfo);
            Functions["SetCustomerVisit"] = Logged(SetCustomerVisit);
            Functions["GetCustomerVisitRecord"] = Logged(GetCustomerVisitRecord);
        }

        public override string Path
        {
            get { return "/function/mylokasi/merchant.asmx"; }
        }

        private Func<FormData, Reply> Logged(Func<FormData, Dealer, Reply> handler)
        {
            return form =>
            {
                Reply? failure = Auth.CheckLogged(State, form, true, out Session _, out Dealer dealer);
                if (failure != null)
                {
                    return failure;
                }
                if (!dealer.Features.Visit)
                {
                    return Reply.Fail("Customer visit is not enabled for your account");
                }
                return handler(form, dealer);
            };
        }

        /// <summary>
        /// Fields: Name, Contact, ICNumber (may be empty), ImageBase64 (the IC photo). Name,
        /// Contact and a photo are required. Data.CustomerGUID s, the text of the customer's QR.
        /// </summary>
        private Reply RegisterCustomerInfo(FormData form, Dealer dealer)
        {
            string name = form.Get("Name").Trim();
            string contact = ServerState.NormalizeNumber(form.Get("Contact"));
            string image = form.Get("ImageBase64").Trim();
            if (name.Length == 0 || contact.Length == 0)
            {
                return Reply.Fail("Customer name and contact are required");
            }
            if (image.Length == 0 || !Convert.TryFromBase64String(image, new byte[image.Length], out int _))
            {
                return Reply.Fail("Please take a photo of the customer's IC");
            }
            MLCustomer customer = new MLCustomer
            {
                CustomerGUID = Guid.NewGuid().ToString().ToUpperInvariant(),
                Name = name,
                Contact = contact,
                IC = form.Get("ICNumber").Trim(),
                ImageBase64 = image,
                RegisteredBy = dealer.UserID,
                Registered = State.Now,
            };
            State.Customers.Add(customer);
            return Reply.Ok(new JsonObject { ["CustomerGUID"] = customer.CustomerGUID });
        }

        /// <summary>
        /// Field: CustomerID (a scanned QR). Data: Name, Contact, IC, IC_Image_Base64 s.
        /// </summary>
        private Reply GetCustomerInfo(FormData form, Dealer dealer)
        {
            MLCustomer? customer = State.FindCustomer(form.Get("CustomerID"));
            if (customer == null)
            {
                return Reply.Fail("Customer not found");
            }
            return Reply.Ok(new JsonObject
            {
                ["Name"] = customer.Name,
                ["Contact"] = customer.Contact,
                ["IC"] = customer.IC,
                ["IC_Image_Base64"] = customer.ImageBase64,
            });
        }

        /// <summary>
        /// Fields: CustomerID, Temperature (the picker's text, e.g. "36.5", "&lt; 34", "&gt; 40", or
        /// "" when none was picked). The visit is kept at the dealer now; a reading that is not a
        /// number is kept as 0 (the records show it as "-"). Data.Message s.
        /// </summary>
        private Reply SetCustomerVisit(FormData form, Dealer dealer)
        {
            MLCustomer? customer = State.FindCustomer(form.Get("CustomerID"));
            if (customer == null)
            {
                return Reply.Fail("Customer not found");
            }
            decimal.TryParse(form.Get("Temperature").Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal temperature);
            State.Visits.Add(new MLVisit
            {
                CustomerGUID = customer.CustomerGUID,
                UserID = dealer.UserID,
                Time = State.Now,
                Temperature = temperature,
            });
            return Reply.Ok(Message("Visit of " + customer.Name + " recorded"));
        }

        /// <summary>
        /// Fields: DateFrom, DateTo ("yyyy-MM-dd", both days included). Data.Visits: the dealer's
        /// visits in the range, newest first, each {Time s, Name s, Contact s, IC s,
        /// Temperature d}.
        /// </summary>
        private Reply GetCustomerVisitRecord(FormData form, Dealer dealer)
        {
            if (!DateTime.TryParseExact(form.Get("DateFrom").Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime from)
                || !DateTime.TryParseExact(form.Get("DateTo").Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime to))
            {
                return Reply.Fail("Invalid date");
            }
            if (to < from)
            {
                return Reply.Fail("The end date must not be before the start date");
            }
            JsonArray visits = new JsonArray();
            foreach (MLVisit visit in State.Visits.Where(v => string.Equals(v.UserID, dealer.UserID, StringComparison.OrdinalIgnoreCase)
                && v.Time >= from && v.Time < to.AddDays(1)).OrderByDescending(v => v.Time))
            {
                MLCustomer customer = State.FindCustomer(visit.CustomerGUID) ?? new MLCustomer();
                visits.Add(new JsonObject
                {
                    ["Time"] = Time(visit.Time),
                    ["Name"] = customer.Name,
                    ["Contact"] = customer.Contact,
                    ["IC"] = customer.IC,
                    ["Temperature"] = visit.Temperature,
                });
            }
            return Reply.Ok(new JsonObject { ["Visits"] = visits });
        }
    }
}
