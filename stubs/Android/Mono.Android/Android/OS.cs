// Stand-in for Mono.Android's Android.OS: Bundle, the saved state handed to OnCreate (always null
// from the launcher, as on a first start), and Build.VERSION.SdkInt, the level of the device that
// the host plays (Android 13, the manifest's target).
namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        S = 31,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.Tiramisu;
        }
    }
}
