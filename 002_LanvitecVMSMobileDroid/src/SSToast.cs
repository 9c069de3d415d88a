/*
 * Shows StrText as an Android Toast on the application context, so no activity is needed; the
 * delay only chooses between the two Toast lengths.
 */
using Android.App;
using Android.Widget;
using Lanvitec.VMS;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.SSToast))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSToast : SSInterfaceToast
	{
		/// <summary>
		/// Any delay but ToastDelay.Long gives a short toast.
		/// </summary>
		public void Notify(string StrText, ToastDelay delay)
		{
			ToastLength Duration = (delay == ToastDelay.Long) ? ToastLength.Long : ToastLength.Short;
            Toast.MakeText(Android.App.Application.Context, StrText, Duration).Show();
		}
	}
}
