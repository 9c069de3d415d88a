// Stand-in for Mono.Android's Android.Manifest.Permission: the permission names the Droid code
// checks and requests.
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
        }
    }

    /// <summary>
    /// Android's own resources (android.R); the Droid code imports it but uses none of it.
    /// </summary>
    public sealed class Resource
    {
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Called by the generated Resource class; there are no library resource ids to fix up here.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
