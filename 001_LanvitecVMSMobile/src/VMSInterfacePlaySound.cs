/*
 * Contract for a platform component that plays a sound, taking no arguments and returning nothing.
 */
using Lanvitec;

namespace Lanvitec.VMS.Mobile
{
    public interface VMSInterfacePlaySound
    {
        void PlaySound();
    }
}
