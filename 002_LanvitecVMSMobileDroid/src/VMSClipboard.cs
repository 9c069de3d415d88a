/*
 * Puts text on the Android clipboard as a plain-text clip whose label and content are both the
 * text, then confirms with a short toast.
 */
using Xamarin.Forms;
using Android.Content;
using Android.Widget;
using Android.App;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSClipboard))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSClipboard : SSInterfaceClipboard
	{
		public void CopyToClipboard(string StrText)
		{
			// The clipboard service comes from the application context, so no activity is needed.
			Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)Android.App.Application.Context.GetSystemService(Context.ClipboardService);
			Android.Content.ClipData clip = Android.Content.ClipData.NewPlainText(StrText, StrText);
			clipboard.PrimaryClip = clip;
			Toast.MakeText(Android.App.Application.Context, "Copied to clipboard", ToastLength.Short).Show();
		}
	}
}
