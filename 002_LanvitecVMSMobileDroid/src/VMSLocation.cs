using Android.Locations;

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSLocation : SSInterfaceLocation
	{
		public VMSLocation()
		{
		}

		/// <summary>
		/// Takes no step.
		/// </summary>
		public void RequestLocationPermission()
        {
		}
	}
}
