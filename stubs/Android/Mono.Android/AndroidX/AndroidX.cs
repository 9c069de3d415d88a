// Stand-in for Xamarin.AndroidX.Core (ContextCompat, ActivityCompat, FingerprintManagerCompat):
// permissions are granted unless a test puts them in Host.DeniedPermissions; a request is
// printed and answered through the activity's OnRequestPermissionsResult on the main thread.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidHost;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Host.DeniedPermissions.Contains(permission) ? Permission.Denied : Permission.Granted;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }
            Permission[] Results = permissions.Select(p => Host.DeniedPermissions.Contains(p) ? Permission.Denied : Permission.Granted).ToArray();
            Host.Print("[permission] asked for " + string.Join(", ", permissions) + ": " + string.Join(", ", Results));
            Host.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, Results));
        }
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    /// <summary>
    /// The stand-in phone has no fingerprint reader.
    /// </summary>
    public sealed class FingerprintManagerCompat : Java.Lang.Object
    {
        private FingerprintManagerCompat()
        {
        }

        public static FingerprintManagerCompat From(Context context)
        {
            return new FingerprintManagerCompat();
        }

        public bool IsHardwareDetected
        {
            get { return false; }
        }

        public bool HasEnrolledFingerprints
        {
            get { return false; }
        }
    }
}

namespace AndroidX.Core.Graphics
{
    /// <summary>
    /// The Droid code imports this namespace but calls nothing in it.
    /// </summary>
    public static class ColorUtils
    {
    }
}

namespace AndroidX.Core.Widget
{
    /// <summary>
    /// The Droid code imports this namespace but calls nothing in it.
    /// </summary>
    public static class TextViewCompat
    {
    }
}

namespace Plugin.CurrentActivity
{
    /// <summary>
    /// Stand-in for Plugin.CurrentActivity: the Droid code imports the namespace but calls nothing
    /// in it.
    /// </summary>
    public static class CrossCurrentActivity
    {
    }
}
