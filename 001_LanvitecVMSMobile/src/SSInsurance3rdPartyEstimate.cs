/*
 * Holds a third-party insurance estimate for one quotation entirely as strings, covering vehicle,
 * price, loading, postage, tax and NCD; each defaults to empty, so callers must parse before doing
 * arithmetic.
 */
using System.Json;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsurance3rdPartyEstimate
    {
        public string QuotationID { get; set; } = ""; 
        public string VehicleType { get; set; } = "";
        public string CC { get; set; } = "";
        public string ActualPrice { get; set; } = "";
        public string FinalPrice { get; set; } = "";
        public string LoadingAmount { get; set; } = "";
        public string LoadingPercentage { get; set; } = "";
        public string Postage { get; set; } = "";
        public string Tax { get; set; } = "";
        public string NCD { get; set; } = "";
        public string MakeYear { get; set; } = "";
        public string TotalYear { get; set; } = "";
    }
}
