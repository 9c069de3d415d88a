/*
 * Plays a sound through the platform VMSInterfacePlaySound service from DependencyService.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class VMSSound
    {
        public static void PlaySound()
        {
            DependencyService.Get<VMSInterfacePlaySound>().PlaySound();
        }
    }
}
