/*
 * Represents one past insurance order as a list row. It adds display properties that turn raw
 * status and order-type codes into images, colours, text and a formatted date, time and amount.
 * Status codes are matched case-sensitively for images and colours, but case-insensitively for
 * CanCancel and the description, so a lowercase code can show a blank image yet still be
 * described. Related extra covers, quotations and a cover note hang off each row.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceOrderHistory : SSObjectOfList
    {
        public enum InsuranceTypes
        {
            FirstParty,
            ThirdParty
        }

        public override string Heading { get { return this.Date.ToString(); } }
        public string ID { get; set; }
        public string InsuranceOrderCode { get; set; } = "";
        public string ReferenceCode { get; set; }
        public string OrderType { get; set; }
        public string Status { get; set; }
        public DateTime DateTime { get; set; }
        public decimal Amount { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string VehicleNumber { get; set; }
        public string OwnerID { get; set; }
        public string VehicleType { get; set; }
        public int YearMake { get; set; }
        public int CC { get; set; }
        public string ChassisNumber { get; set; }
        public string EngineNumber { get; set; }
        public decimal NCD { get; set; }
        public decimal SumInsured { get; set; }

        public List<SSInsuranceExtraCoverItem> ExtraCovers = new List<SSInsuranceExtraCoverItem>();
        public List<SSInsuranceRequestOrderQuotation> Quotations = new List<SSInsuranceRequestOrderQuotation>();
        public SSInsuranceCoverNote CoverNote = new SSInsuranceCoverNote();

        public override string SearchingExpression { get { return ReferenceCode + OwnerID + VehicleNumber; } }
        /// <summary>
        /// Third-party orders get the third_party image, and every other order type falls back to
        /// first_party.
        /// </summary>
        public override string Image { get { if (InsuranceType == InsuranceTypes.ThirdParty) return "third_party"; return "first_party"; } }
        /// <summary>
        /// N is new, Q and C show in progress, D is done and R is rejected; any other or null
        /// status yields an empty image name.
        /// </summary>
        public string StatusImage { get { if (Status == "N") return "status_new2021"; if (Status == "Q" || Status == "C") return "status_inprogress2021"; if (Status == "D") return "status_done2021"; if (Status == "R") return "status_rejected2021"; return ""; } }
        /// <summary>
        /// Only an OrderType equal to 3rd, ignoring case, is third party; null, empty or any other
        /// text counts as first party.
        /// </summary>
        public InsuranceTypes InsuranceType { get { if (string.Compare(OrderType, "3rd", true) == 0) return InsuranceTypes.ThirdParty; return InsuranceTypes.FirstParty; } }
        /// <summary>
        /// If formatting with the shared date pattern throws, the default DateTime text is returned
        /// instead.
        /// </summary>
        public string Date { get { try { DateTime dt = this.DateTime; return dt.ToString(SSFormat.FORMAT_DATE); } catch (Exception e) { } DateTime d = this.DateTime; return d.ToString(); } }
        public string Color { get { if (Status == "D") return "#DDFFDD"; if (Status == "Q" || Status == "C") return "#FFE8A0"; if (Status == "R") return "#FFDDDD"; return "White"; } }
        public string AmountInRM { get { return "RM " + Amount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL); } }
        public string StatusDescription { get { return SSStatusMapping.GetDescriptionByStatus(Status, SSStatusMapping.MappingType.Insurance); } }
        /// <summary>
        /// Confirmed (C), completed (D) and cancelled (R) orders cannot be cancelled, whatever the
        /// case of the code; N, Q, null and unknown codes can.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                if (string.Compare(Status, "C", true) == 0) return false;
                if (string.Compare(Status, "D", true) == 0) return false;
                if (string.Compare(Status, "R", true) == 0) return false;
                return true;
            }
        }
        /// <summary>
        /// Falls back to the date text when time formatting throws.
        /// </summary>
        public string TimeOnly { get { try { DateTime dt = this.DateTime; return dt.ToString(SSFormat.FORMAT_TIME); } catch (Exception e) { } return Date; } }
    }
}
