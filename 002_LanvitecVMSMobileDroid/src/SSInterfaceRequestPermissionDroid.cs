/*
 * Checks and requests Android runtime permissions for notifications, camera, fine location and
 * Bluetooth connect, registered with the Xamarin.Forms dependency service. Each Check method asks
 * ContextCompat whether the application context holds the permission. Each Request method first
 * calls its Check and only asks the system, through ActivityCompat on
 * SSGlobalAndroid.CurrentActivity, when the permission is not yet granted. The Request methods
 * return nothing; the user's answer arrives through the activity's permission result callback.
 */
using System;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Lanvitec.VMS;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.SSInterfaceRequestPermissionDroid))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSInterfaceRequestPermissionDroid : SSInterfaceRequestPermission
	{
		public bool CheckNotificationPersmission()
		{
			// POST_NOTIFICATIONS is a runtime permission only from Android 13 (Tiramisu); older
			// versions need no grant for it, so true is returned.
			if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Tiramisu)
			{
				return true;
			}
			var CheckResult = ContextCompat.CheckSelfPermission(
				Android.App.Application.Context,
				Android.Manifest.Permission.PostNotifications);

			return (CheckResult == Android.Content.PM.Permission.Granted);
		}

		public void RequestNotificationPermission()
		{
			if(CheckNotificationPersmission())
			{
				return;
			}
			// Every request in this class uses request code 1.
			ActivityCompat.RequestPermissions(SSGlobalAndroid.CurrentActivity, new String[] { Android.Manifest.Permission.PostNotifications }, 1);
		}

		public bool CheckCameraPersmission()
		{
            var CheckResult = ContextCompat.CheckSelfPermission(
                Android.App.Application.Context,
                Android.Manifest.Permission.Camera);

			return (CheckResult == Android.Content.PM.Permission.Granted);
		}

		public void RequestCameraPermission()
		{
            if (CheckCameraPersmission())
            {
                return;
            }
            ActivityCompat.RequestPermissions(SSGlobalAndroid.CurrentActivity, new String[] { Android.Manifest.Permission.Camera }, 1);
		}

		public bool CheckLocationPersmission()
		{
            var CheckResult = ContextCompat.CheckSelfPermission(
                Android.App.Application.Context,
                Android.Manifest.Permission.AccessFineLocation);

            return (CheckResult == Android.Content.PM.Permission.Granted);
		}

		public void RequestLocationPermission()
		{
            if (CheckLocationPersmission())
            {
                return;
            }
           ActivityCompat.RequestPermissions(SSGlobalAndroid.CurrentActivity, new String[] { Android.Manifest.Permission.AccessFineLocation}, 1);
        }

		public bool CheckBluetoothPersmission()
		{
			// BLUETOOTH_CONNECT exists only from Android 12 (S); older versions have no such
			// runtime permission, so true is returned.
			if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.S)
			{
				return true;
			}
			Android.Content.PM.Permission CheckResult = ContextCompat.CheckSelfPermission(Android.App.Application.Context,Android.Manifest.Permission.BluetoothConnect);
            return CheckResult == Android.Content.PM.Permission.Granted;
		}

		public void RequestBluetoothPermission()
		{
            if (CheckBluetoothPersmission())
            {
                return;
            }
            ActivityCompat.RequestPermissions(SSGlobalAndroid.CurrentActivity, new String[] { Android.Manifest.Permission.BluetoothConnect }, 1);
		}

		/// <summary>
		/// Asks for four permissions in one call without checking any of them first, unlike the
		/// single-permission methods.
		/// </summary>
		public void RequestAllPermission()
        {
        String[] perms =
                {
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.BluetoothConnect,
                    Android.Manifest.Permission.PostNotifications,
                    Android.Manifest.Permission.Internet,
                };

            ActivityCompat.RequestPermissions(SSGlobalAndroid.CurrentActivity, perms, 1);
        }
	}
}
