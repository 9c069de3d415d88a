/*
 * Defines the data objects the mobile pages bind to: shopping catalogue, bank-in and bill payment
 * records, payees, dealers, notifications, operators and denominations, sales and rate reports,
 * and softpins. Most entity types derive from SSObjectBase, which gives each instance a fresh GUID
 * and a shallow Clone. The ListOf… collections turn flat records into grouped sections. Their Add
 * overload scans the existing groups for a heading equal to the record's key, which is a heading,
 * category, date, initial or group code. It appends the record to that group, or creates a new
 * group at the end, so groups keep first-seen order. Several display properties derive text and
 * colours from status codes. The Rate properties read the shared SSGlobal.SSResource.ProductRates
 * table and use -99 as a not-found marker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using System.Collections.ObjectModel;
using Lanvitec.Security;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// Groups visit records into VisitRecordList sections keyed by each record's Heading.
    /// </summary>
    public class ListOfVisitRecordList : List<VisitRecordList>
    {
        public ListOfVisitRecordList() : base()
        {
        }

        // Collect group from visit record
        public void Add(SSObjectVisitRecord record)
        {
            // Linear search over existing groups; string.Compare here is case-sensitive and
            // culture-aware, so headings that differ only in case form separate groups.
            VisitRecordList recordGroup = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, record.Heading) == 0)
                {
                    recordGroup = this[i];
                    break;
                }
            }
            if (recordGroup == null)
            {
                recordGroup = new VisitRecordList() { Heading = record.Heading };
                // The new group is appended to the list itself and is still empty until the record
                // is added below.
                base.Add(recordGroup);
            }
            recordGroup.Add(record);
        }
    }

    /// <summary>
    /// Catalogue container: Categories holds categories, each with its own product list, and each
    /// product carries its Images and priced Details.
    /// </summary>
    public class SSShopping
    {
        public class SSShoppingCategory
        {
            public string GUID { get; set; }
            public string Code { get; set; }
            public string Name { get; set; }
            public string Image { get; set; }
            public List<SSShoppingProduct> Items = new List<SSShoppingProduct>();
        }
        public class SSShoppingProduct
        {
            public string ProductCategoryGUID { get; set; } = "";
            public string ProductCategoryCode { get; set; } = "";
            public string ProductCategoryName { get; set; } = "";
            public string ProductGUID { get; set; } = "";
            public string ProductCode { get; set; } = "";
            public string ProductName { get; set; } = "";
            public string ProductDescription { get; set; } = "";
            public string ProductDescriptionHTML { get; set; } = "";
            public string ProductCartMessage { get; set; } = "";
            public decimal ProductPrice { get; set; }
            public DateTime ProductTimeAdded { get; set; } = DateTime.MinValue;
            public string Brand { get; set; }
            public string MadeIn { get; set; }

            public string ShopGUID { get; set; }
            public string ShopName { get; set; }
            public string ShopImage { get; set; }

            public string ImageMain
            {
                get
                {
                    // The first image URL, trimmed; with no images the fallback is unknown.png
                    // under SSSetting.SETTING_DOMAIN_IMAGE.
                    if (Images.Count > 0)
                    {
                        return Images[0].Trim();
                    }
                    else
                    {
                        return SSSetting.SETTING_DOMAIN_IMAGE + "/unknown.png";
                    }
                }
            }

            public decimal ProductPriceMin
            {
                get
                {
                    // Seeded with decimal.MaxValue so any detail price replaces it; with no
                    // details that seed is returned unchanged. Example: details priced 5, 3 and 8
                    // give 3.
                    decimal MinValue = decimal.MaxValue;

                    foreach (SSShoppingProductDetail detail in Details)
                    {
                        if (detail.Price < MinValue)
                        {
                            MinValue = detail.Price;
                        }
                    }

                    return MinValue;

                }
            }

            public decimal ProductPriceMax
            {
                get
                {
                    // Mirror of ProductPriceMin: seeded with decimal.MinValue, which is returned
                    // as is when Details is empty; details 5, 3 and 8 give 8.
                    decimal MaxValue = decimal.MinValue;

                    foreach (SSShoppingProductDetail detail in Details)
                    {
                        if(detail.Price > MaxValue)
                        {
                            MaxValue = detail.Price;
                        }
                    }

                    return MaxValue;

                }
            }

            public string ProductPriceRange
            {
                get
                {
                    // One formatted price when the minimum and maximum agree, otherwise "min ~
                    // max". Example: details 3 and 8 give formatted 3, " ~ ", formatted 8; details
                    // 5 and 5 give a single formatted 5. Each read rescans Details twice.
                    string PriceRange = "";
                    decimal Min = ProductPriceMin;
                    decimal Max = ProductPriceMax;

                    if (Min == Max)
                    {
                        PriceRange = Max.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
                    }
                    else
                    {
                        PriceRange = Min.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL) + " ~ " + Max.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
                    } 

                    return PriceRange;

                }
            }

            public List<string> Images = new List<string>();
            public List<SSShoppingProductDetail> Details = new List<SSShoppingProductDetail>();
        }
        /// <summary>
        /// One priced variant of a product; Product refers back to the owning product.
        /// </summary>
        public class SSShoppingProductDetail
        {
            public SSShoppingProduct Product { get; set; }
            public string GUID { get; set; }
            public string Description { get; set; }
            public string CartDescription
            {
                get
                {
                    // Fake details give empty cart text; real details return their Description.
                    if (IsFakeDetail)
                    {
                        return "";
                    }
                    else
                    {
                        return Description;
                    }
                }
            }
            public decimal Price { get; set; }
            public string Image { get; set; }

            public string PriceRM
            {
                get
                {
                    // Price in SSFormat.FORMAT_CURRENCY_DECIMAL behind an "RM " prefix.
                    return "RM " + Price.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
                }
            }

            public bool HasImage { get; set; }
            public bool IsFakeDetail { get; set; }
        }

        private List<SSShoppingProduct> Products = new List<SSShoppingProduct>(); 
        public List<SSShoppingCategory> Categories = new List<SSShoppingCategory>();

    }

    public class SSBank : SSObjectBase
    {
        /// <summary>
        /// ToString is overridden, so anything that shows the object by its string form gets "Name
        /// (AccountNumber)", e.g. Name "Bank X" and account "123" give "Bank X (123)".
        /// </summary>
        public override string ToString()
        {
            return BankWithAccount;
        }

        public string AccountNumber { get; set; } = "";
        public string BankWithAccount
        {
            get
            {
                return Name + " (" + AccountNumber + ")";
            }
        }
    }

    public class SSBankInHistory : SSObjectBase
    {
        public string DealerName { get; set; }
        public string Bank { get; set; }
        public string Method { get; set; }
        public string BankWithMethod
        {
            get
            {
                // Method must be non-null. A blank Method drops the bracketed suffix: Bank "X"
                // with Method "Cash" gives "X (Cash)", with Method "" just "X".
                return Bank + (Method.Trim().Length > 0 ? " (" + Method + ")" : "");
            }
        }
        public DateTime Time { get; set; }
        public DateTime CreditTime { get; set; }
        public decimal Amount { get; set; }
        public decimal ProcessingFee { get; set; }
        public string Reference { get; set; }
        public string PaymentReference { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }
        public string Reason { get; set; }

        public string Color
        {
            get
            {
                // Background colour per status code: A, PR and R map to light hex tints, any other
                // code to White; the comparison is exact and case-sensitive.
                if (Status == "A")
                {
                    return "#E6FFE6";
                }
                else if (Status == "PR")
                {
                    return "#FFE8A0";
                }
                else if (Status == "R")
                {
                    return "#FFE6E6";
                }
                else
                {
                    return "White";
                }
            }
        }
        public string StatusDescription
        {
            get
            {
                return SSStatusMapping.GetDescriptionByStatus(Status, SSStatusMapping.MappingType.VMS);
            }
        }

        public override string Name
        {
            get
            {
                // Keeps the text after the first hyphen of Bank: "AB-CD" gives "CD". With no
                // hyphen IndexOf returns -1, the start becomes 0 and the whole string is returned.
                // The getter ignores any value stored through the setter, which only writes
                // base.Name.
                return Bank.Substring(Bank.IndexOf('-') + 1);
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Image
        {
            get
            {
                // Builds an icon URL from Code: spaces are removed, then only the text after the
                // last hyphen is kept. Example: "AB - CD" becomes "AB-CD", then "CD", giving
                // SETTING_DOMAIN + "/vms/image/bank/CD.png". Code must be non-null.
                string IconName = Code.Replace(" ", "").Trim();
                IconName = IconName.Substring(IconName.LastIndexOf('-') + 1);
                return SSSetting.SETTING_DOMAIN + "/vms/image/bank/" + IconName + ".png";
            }
        }
    }

    public class SSBankInResponse : SSObjectBase
    {
        public DateTime Time { get; set; }
        public string BankInID { get; set; } = "";
        public string Bank { get; set; } = "";
        public string Reference { get; set; } = "";
        public string Remark { get; set; } = "";
    }

    /// <summary>
    /// Bill payee with a favourite flag, optional reference validation rules and a rate taken from
    /// the shared product rate table.
    /// </summary>
    public class SSBillPayee : SSObjectBase
    {
        public class SSBillPayeeValidation
        {
            public string Reference1Name { get; set; }
            public bool Reference1LengthEqual { get; set; }
            public int Reference1Length { get; set; }
            public bool Reference2Required { get; set; }
            public string Reference2Name { get; set; }
            public bool Reference2LengthEqual { get; set; }
            public int Reference2Length { get; set; }
            public bool Reference3Required { get; set; }
            public string Reference3Name { get; set; }
            public bool Reference3LengthEqual { get; set; }
            public int Reference3Length { get; set; }
            public bool Reference4Required { get; set; }
            public string Reference4Name { get; set; }
            public bool Reference4LengthEqual { get; set; }
            public int Reference4Length { get; set; }
            public SSBillPayeeValidation()
            {
                // Defaults: every reference name blank, maximum length 20 with no exact-length
                // rule, and only Reference2 marked required; Reference1 has no Required flag at
                // all.
                this.Reference1Name = "";
                this.Reference1LengthEqual = false;
                this.Reference1Length = 20;
                this.Reference2Required = true;
                this.Reference2Name = "";
                this.Reference2Length = 20;
                this.Reference2LengthEqual = false;
                this.Reference3Required = false;
                this.Reference3Name = "";
                this.Reference3Length = 20;
                this.Reference3LengthEqual = false;
                this.Reference4Required = false;
                this.Reference4Name = "";
                this.Reference4Length = 20;
                this.Reference4LengthEqual = false;
            }
        }

        // Payee Type
        public bool IsFavourite { get; set; }
        public bool IsNormal
        {
            get
            {
                return !IsFavourite;
            }
        }
        // Validation
        public bool HasValidation { get; set; } = false;
        /// <summary>
        /// Not initialised here, so it stays null unless assigned.
        /// </summary>
        public SSBillPayeeValidation Customization { get; set; }
        // Rate
        public decimal Rate
        {
            get
            {
                try
                {
                    // Matches on Code and on ProductType "Bill Payments" ignoring case. When
                    // nothing matches, Find returns null and reading .Rate throws; the exception
                    // is swallowed and -99 is returned as a not-found marker, which
                    // RateDescription checks.
                    return SSGlobal.SSResource.ProductRates.Find(p => p.Code == Code && string.Compare(p.ProductType, "Bill Payments", true) == 0).Rate;
                }
                catch (Exception)
                {
                }

                return new decimal(-99.0);
            }
        }

        public string RateDescription
        {
            get
            {
                string Result = "";

                // Empty text when no rate exists or SSSetting.SETTING_SHOULD_SHOW_PERCENTAGE is
                // off; each read of Rate repeats the table lookup.
                if ((Rate == new decimal(-99.0)) || (!SSSetting.SETTING_SHOULD_SHOW_PERCENTAGE))
                {
                    return Result;
                }

                try
                {
                    // RateType R appends " %" and A prefixes "RM ". For example, rate 1.5 gives
                    // "1.50 %" or "RM 1.50", and any other type leaves the bare "1.50". If the
                    // second lookup fails, the catch keeps whatever Result held so far.
                    Result = Rate.ToString("0.00");
                    string RateType = SSGlobal.SSResource.ProductRates.Find(p => p.Code == Code && string.Compare(p.ProductType, "Bill Payments", true) == 0).RateType;
                    if (string.Compare(RateType, "R", true) == 0)
                    {
                        Result += " %";
                    }
                    if (string.Compare(RateType, "A", true) == 0)
                    {
                        Result = "RM " + Result;
                    }
                }
                catch
                {
                }

                return Result;
            }
        }

        public string SubName { get; set; } = "";
        public string Category { get; set; } = "";
        public string SpecialMessage { get; set; } = "";
    }

    /// <summary>
    /// One category section of payees; Payees returns the collection itself for binding.
    /// </summary>
    public class BillPayeeList : ObservableCollection<SSBillPayee>
    {
        public string Heading { get; set; } = "";
        public string Icon
        {
            get
            {
                // Icon name from the heading, lower-cased with spaces turned to underscores and
                // "2021" appended: "Water Bill" yields "bill_water_bill2021".
                return "bill_" + Heading.ToLower().Replace(" ", "_") + "2021";
            }
        }
        public bool IsFavourite { get; set; }
        public ObservableCollection<SSBillPayee> Payees
        {
            get
            {
                return this;
            }
        }
    }
    public class ListOfBillPayee : ObservableCollection<BillPayeeList>
    {
        public ListOfBillPayee() : base()
        {
        }

        // Collect group from transaction
        public void Add(SSBillPayee payee)
        {
            // Payees are grouped by Category, matched case-sensitively against each group's
            // Heading. A new group takes IsFavourite from the payee that creates it, and later
            // payees of the same category do not change it.
            BillPayeeList payeeGroup = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, payee.Category) == 0)
                {
                    payeeGroup = this[i];
                    break;
                }
            }
            if (payeeGroup == null)
            {
                payeeGroup = new BillPayeeList() { Heading = payee.Category, IsFavourite = payee.IsFavourite };
                this.Add(payeeGroup);
            }
            payeeGroup.Add(payee);
        }
    }


    /// <summary>
    /// Bill payment history row: its Heading is the date part of Time, and searches match on
    /// Reference1.
    /// </summary>
    public class SSBillPaymentHistory : SSObjectOfList
    {
        public override string Heading
        {
            get
            {
                return Date;
            }
        }

        public override string SearchingExpression
        {
            get
            {
                return Reference1;
            }
        }

        public string Time { get; set; }
        public string Date
        {
            get
            {
                try
                {
                    // Date is the text of Time before its first space. With no space, Substring(0,
                    // -1) throws and the catch returns the whole Time; a null Time also lands in
                    // the catch and returns null.
                    return Time.Substring(0, Time.IndexOf(' '));
                }
                catch { }
                return Time;
            }
        }
        public string ProcessedTime { get; set; }
        public string PayeeCode { get; set; }
        public string PayeeName { get; set; }
        public string Reference { get; set; }
        public string Reference1 { get; set; } = "";
        public string Reference2 { get; set; } = "";
        public string Reference3 { get; set; } = "";
        public string Reference4 { get; set; } = "";
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public string DealerNumber { get; set; }

        public string Color
        {
            get
            {
                // S, W, F and H get distinct tints; any other status, null included, falls to
                // White.
                if (Status == "S")
                {
                    return "#DDFFDD";
                }
                else if (Status == "W")
                {
                    return "#FFE8A0";
                }
                else if (Status == "F")
                {
                    return "#FFDDDD";
                }
                else if (Status == "H")
                {
                    return "#DDDDFF";
                }
                else
                {
                    return "White";
                }
            }
        }
        public string StatusDescription
        {
            get
            {
                return SSStatusMapping.GetDescriptionByStatus(Status, SSStatusMapping.MappingType.BillPayment);
            }
        }

        public string TimeOnly
        {
            get
            {
                try
                {
                    // The text after the first space. With no space IndexOf gives -1, so the
                    // offset is 0 and the whole Time is returned without throwing.
                    return Time.Substring(Time.IndexOf(' ') + 1);
                }
                catch { }
                return Time;
            }
        }

        public string AmountWithRM
        {
            get
            {
                // Amount formatted by VMSConvert.ConvertToCurrencyString with "RM " in front.
                return "RM " + VMSConvert.ConvertToCurrencyString(Amount,true);
            }
        }
    }
    /// <summary>
    /// Flat history list with date header rows mixed in among the items, rather than nested groups.
    /// </summary>
    public class BillPayementHistory : ObservableCollection<SSBillPaymentHistory>
    {
        public string Heading { get; set; }

        public void AddItem(SSBillPaymentHistory history)
        {
            // The first time a date appears, a header entry holding only Time and Heading is added
            // ahead of the item. It copies Time, so its own Date matches and HasDate finds it, and
            // later items of that date get no second header. Items are appended in call order, so
            // a header sits right above its items only when items arrive grouped by date.
            if (!HasDate(history.Date))
            {
                Add(new SSBillPaymentHistory()
                {
                    Time = history.Time,
                    Heading = history.Date
                });
            }
            Add(history);
        }
        private bool HasDate(string StrDate)
        {
            // Compares the Date of every entry, header rows included, case-sensitively.
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Date, StrDate) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class SSDealer : SSObjectBase
    {
        public string Initial
        {
            get
            {
                try
                {
                    // First character of Name, upper-cased; an empty or null Name throws inside
                    // the try and yields "".
                    return Name.Substring(0, 1).ToUpper();
                }
                catch
                {
                    return "";
                }
            }
        }
        public string Number { get; set; }
        public decimal Balance { get; set; }
        public string JoiningDate { get; set; }
    }
    public class DealerList : List<SSDealer>
    {
        public string Heading { get; set; }
    }
    public class ListOfDealerList : ObservableCollection<DealerList>
    {
        public ListOfDealerList() : base()
        {
        }

        public void Add(SSDealer dealer)
        {
            // Dealers are grouped by Initial. Because Initial is upper-cased, "alice" and "Adam"
            // share group "A", and dealers with empty names collect under a "" heading. Groups
            // follow first appearance, not alphabetical order.
            DealerList selectedList = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, dealer.Initial) == 0)
                {
                    selectedList = this[i];
                    break;
                }
            }
            if (selectedList == null)
            {
                selectedList = new DealerList() { Heading = dealer.Initial };
                this.Add(selectedList);
            }
            selectedList.Add(dealer);
        }
    }

    public class SSNotification : SSObjectBase
    {
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public string Date
        {
            get
            {
                try
                {
                    // Formatted with SSFormat.FORMAT_DATE; if that format is rejected, the catch
                    // falls back to the default ToString.
                    return Time.ToString(SSFormat.FORMAT_DATE);
                }
                catch { }
                return Time.ToString();
            }
        }
        public string TimeOnly
        {
            get
            {
                try
                {
                    // Same pattern as Date, using SSFormat.FORMAT_TIME.
                    return Time.ToString(SSFormat.FORMAT_TIME);
                }
                catch { }
                return Time.ToString();
            }
        }
    }
    /// <summary>
    /// Notifications sharing one formatted date; Topups returns the list itself for binding.
    /// </summary>
    public class NotificationList : List<SSNotification>
    {
        public string Heading { get; set; }
        public List<SSNotification> Topups
        {
            get
            {
                return this;
            }
        }
    }
    public class ListOfNotification : ObservableCollection<NotificationList>
    {
        public ListOfNotification() : base()
        { 
        }

        // Collect group from transaction
        public void Add(SSNotification notification)
        {
            // Groups by the formatted Date text, so two notifications share a group only when
            // FORMAT_DATE renders them identically.
            NotificationList notificationGroup = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, notification.Date) == 0)
                {
                    notificationGroup = this[i];
                    break;
                }
            }
            if (notificationGroup == null)
            {
                notificationGroup = new NotificationList() { Heading = notification.Date };
                this.Add(notificationGroup);
            }
            notificationGroup.Add(notification);
        }
    }

    /// <summary>
    /// Common base: every instance gets a fresh GUID string when constructed, and ToString returns
    /// Name.
    /// </summary>
    public class SSObjectBase : ICloneable
    {
        public string GUID { get; set; } = System.Guid.NewGuid().ToString();
        public string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string SubName { get; set; }
        public virtual string Image { get; set; }
        public override string ToString()
        {
            return Name;
        }
        public object Clone()
        {
            // MemberwiseClone is shallow. The copy keeps the same GUID, and reference members of
            // derived classes, such as the operator lists, are shared with the original rather
            // than duplicated.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Operator with flags for its product kinds, nested product, denomination and advertisement
    /// lists, and a rate keyed by the product type GetProductTypeForRate picks.
    /// </summary>
    public class SSOperator : SSObjectBase
    {

        public string Type { get; set; } = "";
        public OperatorType OperatorType { get; set; }
        public bool IsFlexi { get; set; }
        public bool IsSoftpin { get; set; }
        public bool IsGamePin { get; set; }

        public bool IsShoppingVoucher { get; set; }
        public bool IsIDD { get; set; }
        public bool IsCovid { get; set; }
        public bool IsAlphaNumeric { get; set; }
        public bool IsOtherAmount { get; set; }
        public string SoftpinInsturction { get; set; }
        public string SoftpinHelpline { get; set; }
        public string SoftpinTNC { get; set; }
        public List<SSOperator> Products = new List<SSOperator>();
        public List<SSOperatorDenom> Denoms = new List<SSOperatorDenom>();
        public List<SSObjectAdvertisement> Advertisements = new List<SSObjectAdvertisement>();
        public decimal Rate
        {
            get
            {
                try
                {
                    // Same lookup as SSBillPayee.Rate, but the ProductType comes from the operator
                    // type; a missing entry yields -99.
                    return SSGlobal.SSResource.ProductRates.Find(p => p.Code == Code && string.Compare(p.ProductType, GetProductTypeForRate(), true) == 0).Rate;
                }
                catch (Exception)
                {
                }

                return new decimal(-99.0);
            }
        }

        public string RateDescription
        {
            get
            {
                string Result = "";

                // Same formatting rules as SSBillPayee.RateDescription: empty when there is no
                // rate or percentages are hidden, R adds " %", A prefixes "RM ".
                if ((Rate == new decimal(-99.0)) || (!SSSetting.SETTING_SHOULD_SHOW_PERCENTAGE))
                {
                    return Result;
                }

                try
                {
                    Result = Rate.ToString("0.00");
                    string RateType = SSGlobal.SSResource.ProductRates.Find(p => p.Code == Code && string.Compare(p.ProductType, GetProductTypeForRate(), true) == 0).RateType;
                    if (string.Compare(RateType, "R", true) == 0)
                    {
                        Result += " %";
                    }
                    if (string.Compare(RateType, "A", true) == 0)
                    {
                        Result = "RM " + Result;
                    }
                }
                catch
                {
                }

                return Result;
            }
        }

        private string GetProductTypeForRate()
        {
            // Order matters. International returns first. A Softpin operator flagged IsIDD is
            // rated as International and must be caught before the Softpin branch below. Flexi
            // maps to "Flexi Topup", and GamePin and the remaining Softpin to "Softpin". Any other
            // type returns "", which only matches a rate whose ProductType is also empty.
            if (this.OperatorType == OperatorType.International)
            {
                return "International";
            }

            if (this.OperatorType == OperatorType.Softpin)
            {
                if (this.IsIDD)
                {
                    return "International";
                }
            }

            if (this.OperatorType == OperatorType.Flexi)
            {
                return "Flexi Topup";
            }

            if (this.OperatorType == OperatorType.GamePin || this.OperatorType == OperatorType.Softpin)
            {
                return "Softpin";
            }

            return "";
        }

    }

    public class SSOperatorDenom : SSObjectBase
    {
        public SSOperatorDenom(SSOperator ops)
        {
            // Sets every string that the display properties read to "", so NameAndPricing can call
            // Pricing.Trim safely; Value is left null and IsFlexi false.
            this.Operator = ops;
            this.OperatorCode = "";
            this.OperatorName = "";
            this.Code = "";
            this.Name = "";
            this.SubName = "";
            this.Image = "";
            this.Pricing = "";
            this.ExtraReference = "";
            this.AdditionalInfo = "";
            this.IsOtherAmount = false;
            this.IsSoftpin = false;
            this.IsPayment = false;
        }

        public SSOperator Operator { get; set; }
        public string OperatorCode { get; set; }
        public string OperatorName { get; set; }
        public bool IsFlexi { get; set; }
        public bool IsSoftpin { get; set; }
        public bool IsPayment { get; set; }
        public bool IsOtherAmount { get; set; }
        public string Pricing { get; set; }
        public string Value { get; set; }
        public string ExtraReference { get; set; }
        public string AdditionalInfo { get; set; } = "";
        public string NameAndPricing
        {
            get
            {
                // Adds the pricing in brackets only when it is not blank: Name "Pack 10" with
                // Pricing "9.50" gives "Pack 10 (9.50)", with blank Pricing just "Pack 10".
                // Pricing must be non-null.
                return Name + (Pricing.Trim().Length>0?string.Format(" ({0})",Pricing):"");
            }
        }

    }

    /// <summary>
    /// Sales and profit totals for a date range with a per-operator breakdown; GroupCode buckets
    /// reports by the first letter of Name.
    /// </summary>
    public class SSSalesReport : SSObjectBase
    {
        public ReportType ReportType { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalProfit { get; set; }
        public string GroupCode
        {
            get
            {
                // Name must be non-null, since ToUpper runs outside the try. An empty Name makes
                // Substring throw, and the empty upper-cased text is kept, so GroupCode becomes
                // "". Example: "delta" gives "D".
                string StrGroupCode = this.Name.ToUpper();
                try
                {
                    StrGroupCode = StrGroupCode.Substring(0, 1);
                }
                catch { }

                return StrGroupCode;
            }
        }

        public List<SSSalesReportOperator> Operator { get; set; } = new List<SSSalesReportOperator>();

        public class SSSalesReportOperator
        {
            public string  Name { get; set; }
            public string Image { get; set; }
            public decimal Sales { get; set; }
            public decimal Profit { get; set; }
            public int     Quantity { get; set; }
        }
    }
    public class SalesReportList : List<SSSalesReport>
    {
        public string Heading { get; set; }
        public List<SSSalesReport> Records
        {
            get
            {
                return this;
            }
        }
    }
    public class ListOfSalesReport : ObservableCollection<SalesReportList>
    {
        public ListOfSalesReport() : base()
        { 
        }

        // Collect group from transaction
        public void Add(SSSalesReport record)
        {
            // Grouped by GroupCode in first-seen order; since GroupCode is upper-cased, names
            // differing only in the case of their first letter share a group.
            SalesReportList recordGroup = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, record.GroupCode) == 0)
                {
                    recordGroup = this[i];
                    break;
                }
            }
            if (recordGroup == null)
            {
                recordGroup = new SalesReportList() { Heading = record.GroupCode };
                this.Add(recordGroup);
            }
            recordGroup.Add(record);
        }
    }

    public class SSDealerPercentage : SSObjectBase
    {
        public string OperatorName { get; set; }
        public string RateType { get; set; }
        public decimal Rate { get; set; }
        public string ProductType { get; set; }
        public string GroupCode
        {
            get
            {
                // ProductType upper-cased, so "Softpin" and "SOFTPIN" records group together;
                // ProductType must be non-null.
                return ProductType.ToUpper();
            }
        }
        public string RateDescription
        {
            get
            {
                // Uses default decimal formatting rather than "0.00", so 1.5 shows as "1.5 %" for
                // type R or "RM 1.5" for type A. Other types show the bare number, and
                // SETTING_SHOULD_SHOW_PERCENTAGE is not consulted.
                string Result = Rate.ToString();
                if (string.Compare(RateType, "R", true) == 0)
                {
                    Result += " %";
                }
                if (string.Compare(RateType, "A", true) == 0)
                {
                    Result = "RM " + Result;
                }
                return Result;
            }
        }
    }
    public class DealerPercentageList : List<SSDealerPercentage>
    {
        public string Heading { get; set; }
        public List<SSDealerPercentage> Records
        {
            get
            {
                return this;
            }
        }
    }
    public class ListOfDealerPercentage : ObservableCollection<DealerPercentageList>
    {
        public ListOfDealerPercentage() : base()
        { 
        }

        // Collect group from transaction
        public void Add(SSDealerPercentage record)
        {
            // Groups percentages by upper-cased ProductType in first-seen order.
            DealerPercentageList recordGroup = null;
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Compare(this[i].Heading, record.GroupCode) == 0)
                {
                    recordGroup = this[i];
                    break;
                }
            }
            if (recordGroup == null)
            {
                recordGroup = new DealerPercentageList() { Heading = record.GroupCode };
                this.Add(recordGroup);
            }
            recordGroup.Add(record);
        }
    }

    /// <summary>
    /// Purchased softpin row, grouped under its order date and searched by Pin.
    /// </summary>
    public class SSSoftpin : SSObjectOfList
    {
        public override string Heading
        {
            get
            {
                return OrderDateOnlyDate;
            }
        }

        public override string SearchingExpression
        {
            get
            {
                return Pin;
            }
        }

        public string OperatorName { get; set; }
        public string DealerNumber { get; set; }
        public string Pin { get; set; } = "";
        public string Serial { get; set; } = "";
        public string DenomName { get; set; } = "";
        public decimal Amount { get; set; }
        public DateTime OrderDate { get; set; }
        public string OrderDateOnlyDate
        {
            get
            {
                // FORMAT_DATE text, which is also the Heading and so decides the group the row
                // falls under.
                return OrderDate.ToString(SSFormat.FORMAT_DATE);
            }
        }
        public string OrderDateOnlyTime
        {
            get
            {
                return OrderDate.ToString(SSFormat.FORMAT_TIME);
            }
        }
        public DateTime Expiry { get; set; }
        public string Instruction
        {
            get
            {
                // Each read constructs a new SSOperatorResource with OperatorType.Unknown and
                // searches its LstOperator for this row's Code. No match yields "". Nothing is
                // cached, so every read repeats this work.
                SSOperatorResource OPS = new SSOperatorResource(OperatorType.Unknown);
                SSOperator _ops = OPS.LstOperator.Find(x => x.Code == this.Code);
                if(_ops is null)
                {
                    return "";
                }
                return _ops.SoftpinInsturction;
            }
        }
        public string Helpline
        {
            get
            {
                // Same lookup as Instruction, returning the operator's SoftpinHelpline instead.
                SSOperatorResource OPS = new SSOperatorResource(OperatorType.Unknown);
                SSOperator _ops = OPS.LstOperator.Find(x => x.Code == this.Code);
                if(_ops is null)
                {
                    return "";
                }
                return _ops.SoftpinHelpline;
            }
        }

        public string Name2 { get; set; } = "";
        public string Pin2 { get; set; } = "";
        public string Serial2 { get; set; } = "";
    }

    /// <summary>
    /// A status string and a postcode list; the list starts empty rather than null.
    /// </summary>
    public class SSATXPostcode
    {
        public string status { get; set; } = "";
        public List<string> postcodes = new List<string>();
    }
}
