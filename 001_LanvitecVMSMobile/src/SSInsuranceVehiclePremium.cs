/*
 * Breaks down a vehicle premium: the quotation identifiers, NCD percentage and amount, the basic,
 * extra cover, gross and motor premiums, GST, stamp duty and the final payable sum, plus the
 * offered extra covers and the covers actually priced.
 */
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceVehiclePremium : SSObjectBase
    {
        public List<SSInsuranceVehiclePremiumExtraCover> ExtraCovers { get; set; } = new List<SSInsuranceVehiclePremiumExtraCover>();
        /// <summary>
        /// Builds a new list on every read from the covers whose Applicable flag is Y in any case.
        /// Adding to or removing from it leaves ExtraCovers unchanged, though its items are the
        /// same objects.
        /// </summary>
        public List<SSInsuranceVehiclePremiumExtraCover> ApplicableExtraCovers { get { return new List<SSInsuranceVehiclePremiumExtraCover>(ExtraCovers.FindAll(p=> string.Compare(p.Applicable,"Y",true)==0)); } }
        public List<SSInsuranceVehiclePremiumExtraCovered> ExtraCovereds { get; set; } = new List<SSInsuranceVehiclePremiumExtraCovered>();

        public string QuotationGUID { get; set; }
        public string QuotationNo { get; set; }
        public decimal NCDPercentage { get; set; } 
        public decimal NCDAmount { get; set; }
        public decimal BasicPremium { get; set; } 
        public decimal BasicPremiumAfterNCDDeduction { get; set; } 
        public decimal TotalExtraCoverPremium { get; set; }         
        public decimal TotalBasicPremium { get; set; }
        public decimal GrossPremium { get; set; }
        public decimal GSTPercentage { get; set; }
        public decimal GSTAmount { get; set; }
        public decimal TotalMotorPremium { get; set; }
        public decimal StampDutyAmount { get; set; }
        public decimal TotalPayablePremium { get; set; }
    }
}
