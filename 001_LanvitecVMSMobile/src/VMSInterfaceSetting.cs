/*
 * Contract for a component that hands out a VMSSetting object on request.
 */
using Lanvitec;

namespace Lanvitec.VMS.Mobile
{
    public interface VMSInterfaceSetting
    {
        VMSSetting GetSetting();
    }
}
