/*
 * Describes one insurer's quotation for an order together with the order details attached to it; a
 * quotation counts as ordered once its order response has a non-blank code.
 */
using System;
using System.Json;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceRequestOrderQuotation
    {
        public string QuotationID { get; set; } = "";
        public string DateTime { get; set; } = "";
        public string InsuranceCompany { get; set; } = "";
        public decimal SumInsured { get; set; } 
        public decimal ExtraCoverAmount { get; set; }
        public decimal TotalPremium { get; set; }
        public decimal TotalNett { get; set; }
        public string NCD { get; set; } = "";
        public bool WithRoadTax { get; set; } = true;
        public decimal RoadTaxAmount { get; set; } = 0;
        public decimal TotalPayable { get; set; }
        /// <summary>
        /// Drops road tax from the total when it is not wanted: a TotalPayable of 1000 with a
        /// RoadTaxAmount of 90 gives 910 if WithRoadTax is false, and 1000 otherwise.
        /// </summary>
        public decimal TotalPayableFinal { get{ if (WithRoadTax) return TotalPayable; return TotalPayable - RoadTaxAmount; } }
        public string Remark { get; set; } = "";
        public SSInsuranceOrderResponse InsuranceOrder { get; set; } = new SSInsuranceOrderResponse();
        /// <summary>
        /// Green when the attached order code has non-whitespace text; the default empty code gives
        /// white.
        /// </summary>
        public Color StatusColor { get { if (InsuranceOrder.Code.Trim().Length > 0) return Color.FromHex("#DDFFDD"); return Color.White; } }

    }

    /// <summary>
    /// Order details returned for a quotation; HasRoadTax is an integer flag, and road tax has its
    /// own address.
    /// </summary>
    public class SSInsuranceOrderResponse
    {
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        public string Contact { get; set; } = "";
        public int HasRoadTax { get; set; }
        public string AddressPolicy { get; set; } = "";
        public string AddressRoadtax{ get; set; } = "";
        public string Remark { get; set; } = "";
    }
}
