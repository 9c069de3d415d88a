/*
 * Collects what an insurance order carries from quotation to premium: vehicle details, owner,
 * policy start, NCD result, premium breakdown and a list of chosen extra covers. Nested objects
 * start as fresh instances and strings as empty, so a new order can be read without null checks.
 * AddExtraCover fills the cover list once from another list, and TotalPayable reads straight
 * through to the premium.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceOrder
    {
        public string QuotationID { get; set; } = "";
        public string QuotationNo { get; set; } = "";
        public string VehicleNumber { get; set; } = "";
        public string OwnerID { get; set; } = "";
        public SSInsuranceVehicleType VehicleType { get; set; } = new SSInsuranceVehicleType();
        public SSInsuranceVehicleMake Brand { get; set; } = new SSInsuranceVehicleMake();
        public string MakeYear { get; set; } = "";
        public string ModelCode { get; set; } = "";
        public string ModelName { get; set; } = "";
        public string VehicleCC { get; set; } = "";
        public string EngineNumber { get; set; } = "";
        public string ChassisNumber { get; set; } = "";
        public string NCDPercent { get; set; } = "";
        public string PostCode { get; set; } = "";
        public string MarketValue { get; set; } = "";
        public string InsuranceType { get; set; } = "";
        public string Contact { get; set; } = "";
        public string Remark { get; set; } = "";
        public string Address { get; set; } = "";
        public DateTime PolicyStartDate { get; set; } = DateTime.MinValue;

        public SSInsuranceVehicleNCD NCD { get; set; } = new SSInsuranceVehicleNCD();
        public SSInsuranceVehiclePremium Premium { get; set; } = new SSInsuranceVehiclePremium();

        public List<SSInsuranceVehiclePremiumExtraCover> ApplicableExtraCovers = new List<SSInsuranceVehiclePremiumExtraCover>();

        /// <summary>
        /// Fills ApplicableExtraCovers only while it is empty, so the first non-empty call wins and
        /// later calls are ignored. Each added item is whatever the source item's Clone returns,
        /// cast back to the extra-cover type, and the cast throws InvalidCastException if Clone
        /// returns another type.
        /// </summary>
        public void AddExtraCover(List<SSInsuranceVehiclePremiumExtraCover> LstApplicableExtraCovers)
        {
            if (ApplicableExtraCovers.Count > 0) return;
            ApplicableExtraCovers.Clear();
            for (int i=0;i< LstApplicableExtraCovers.Count;i++)
            {
                ApplicableExtraCovers.Add((SSInsuranceVehiclePremiumExtraCover)LstApplicableExtraCovers[i].Clone());
            }
        }

        public decimal TotalPayable { get { return Premium.TotalPayablePremium; } }
    }
}
