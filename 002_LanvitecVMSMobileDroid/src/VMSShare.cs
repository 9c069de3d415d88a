/*
 * Opens the system share chooser for a plain-text send of the given text, started from the
 * application context.
 */
using Android.Content;
using Xamarin.Forms;
using Android.App;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSShare))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSShare : SSInterfaceShare
	{
		public void ShareText(string StrText)
		{
            Intent Sendintent = new Intent(Android.Content.Intent.ActionSend);

            Sendintent.SetType("text/plain");

            Sendintent.PutExtra(Android.Content.Intent.ExtraText, StrText);

            Intent ShareIntent = Android.Content.Intent.CreateChooser(Sendintent,"tes");

            ShareIntent.SetFlags(ActivityFlags.ClearTop);

            // NewTask is needed because the chooser is started from the application context rather
            // than from an activity.
            ShareIntent.SetFlags(ActivityFlags.NewTask);

            Android.Content.Context context = Android.App.Application.Context;

            context.StartActivity(ShareIntent);
        }
	}
}
