/*
 * Records one priced extra cover by code, with its sum insured and premium kept as strings that
 * default to 0.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceVehiclePremiumExtraCovered : SSObjectBase
    {
        public string ExtraCoverCode { get; set; }
        public string SumInsured { get; set; } = "0";
        public string Premium { get; set; } = "0";
        public string IsCompulsory { get; set; } = "";
    }
}
