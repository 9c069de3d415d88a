/*
 * Registers VMSLocation with the Xamarin.Forms dependency service as the Android
 * SSInterfaceLocation implementation.
 */
using Android.Locations;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSLocation))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSLocation : SSInterfaceLocation
	{
		public VMSLocation()
		{
		}

		public void RequestLocationPermission()
        {
		}
	}
}
