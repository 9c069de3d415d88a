/*
 * Registers VMSPlaySound with the Xamarin.Forms dependency service as the Android implementation
 * of VMSInterfacePlaySound.
 */
using Android.Content;
using Android.Widget;
using AndroidX.Core.Graphics;
using AndroidX.Core.Widget;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSPlaySound))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSPlaySound : VMSInterfacePlaySound
	{
		public void PlaySound()
        {
   
        }
    }
}
