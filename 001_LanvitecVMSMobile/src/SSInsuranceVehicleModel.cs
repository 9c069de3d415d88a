/*
 * Typed lists of insurance vehicle makes and models, whose items render as their brand or model
 * name when converted to a string.
 */
using System.Collections.Generic;

namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceVehicleModelList : List<SSInsuranceVehicleModel>
    {

    }
    public class SSInsuranceVehicleMakeList : List<SSInsuranceVehicleMake>
    {

    }
    public class SSInsuranceVehicleMake
    {
        public string BrandCode { get; set; }
        public string Brand { get; set; }

        /// <summary>
        /// Returns Brand as it is, which stays null until set because it has no default.
        /// </summary>
        public override string ToString()
        {
            return Brand;
        }
    }
    public class SSInsuranceVehicleModel
    {
        public string Code { get; set; }
        public string Model { get; set; }
        public string CC { get; set; }

        public override string ToString()
        {
            return Model;
        }
}
}
