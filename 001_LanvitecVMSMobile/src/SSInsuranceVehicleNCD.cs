/*
 * Holds the vehicle and policy details returned by an NCD lookup: registration, chassis and engine
 * numbers, make, model, year, capacity, seats, fuel and transmission, market value, NCD
 * percentage, next NCD effective date and policy dates. Every value is a string defaulting to
 * empty, including the dates and numbers, so callers parse them as needed.
 */
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceVehicleNCD
    {
        public string VehicleType { get; set; } = "";
        public string BuiltType { get; set; } = "";
        public string CoverType { get; set; } = "";
        public string MarketValue { get; set; } = "";
        public string NCDPercent { get; set; } = "";
        public string NextNCDEffectiveDate { get; set; } = "";
        public string PolicyEffectiveDate { get; set; } = "";
        public string PolicyExpiryDate { get; set; } = "";
        public string VehicleCC { get; set; } = "";
        public string VehicleChassisNo { get; set; } = "";
        public string VehicleEngineNo { get; set; } = "";
        public string VehicleFuelType { get; set; } = "";
        public string VehicleMakeYear { get; set; } = "";
        public string VehicleMakeCode { get; set; } = "";
        public string VehicleModel { get; set; } = "";
        public string VehicleModelCode { get; set; } = "";
        public string VehicleRegistrationNo { get; set; } = "";
        public string VehicleSeat { get; set; } = "";
        public string VehicleTransmissionType { get; set; } = "";
        
    }
}
