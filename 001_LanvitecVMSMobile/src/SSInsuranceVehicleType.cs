/*
 * Vehicle type that adds nothing beyond what SSObjectBase provides.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSInsuranceVehicleType : SSObjectBase
    {
    }
}
