using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Lanvitec.VMS.Mobile.Droid
{
	/// <summary>
	/// The start of the app: Android creates it from the launcher icon.
	/// </summary>
	[Activity(Label = "VMS", MainLauncher = true, Exported = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
	public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
        /// <summary>
        /// Order matters: the activity is kept before the permission requests can run, and Forms
        /// is initialised before the App is made, since its pages read the DependencyService.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SSGlobalAndroid.CurrentActivity = this;
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
	}
}
