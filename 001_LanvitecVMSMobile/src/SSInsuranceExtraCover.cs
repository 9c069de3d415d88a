/*
 * Groups extra cover items, each with a code, description, unit amount, sum insured and an
 * effective-to-expiry date range that yields its day count.
 */
using System;
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceExtraCover
    {
        public List<SSInsuranceExtraCoverItem> CoverItems = new List<SSInsuranceExtraCoverItem>();
    }
    public class SSInsuranceExtraCoverItem
    {
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public int UnitAmount { get; set; } = 1;
        /// <summary>
        /// Counts both ends inclusively and truncates partial days: an expiry two days after the
        /// effective date gives 1 + 2 = 3, and the default MinValue pair gives 1.
        /// </summary>
        public int UnitDay { get { return 1+ (int)ExpiryDate.Subtract(EffectiveDate).TotalDays; } }
        public DateTime EffectiveDate { get; set; } = DateTime.MinValue;
        public DateTime ExpiryDate { get; set; } = DateTime.MinValue;
        public int SumInsured { get; set; }
    }
}
