/*
 * Forwards camera, Bluetooth, location and notification permission checks and requests to the
 * platform's SSInterfaceRequestPermission implementation, resolved through DependencyService on
 * each call. Check methods return the platform's current answer. Request methods return nothing,
 * so a caller learns the outcome only by calling the matching Check method afterward. The class
 * keeps no state of its own.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSPermission
    {
        public static bool CheckCameraPermission()
        {
            return DependencyService.Get<SSInterfaceRequestPermission>().CheckCameraPersmission();
        }

        public static void RequestCameraPermission()
        {
            DependencyService.Get<SSInterfaceRequestPermission>().RequestCameraPermission();
        }

        public static bool CheckBluetoothPermission()
        {
            return DependencyService.Get<SSInterfaceRequestPermission>().CheckBluetoothPersmission();
        }

        public static void RequestBluetoothPermission()
        {
            DependencyService.Get<SSInterfaceRequestPermission>().RequestBluetoothPermission();
        }

        public static bool CheckLocationPermission()
        {
            return DependencyService.Get<SSInterfaceRequestPermission>().CheckLocationPersmission();
        }

        public static void RequestLocationPermission()
        {
            DependencyService.Get<SSInterfaceRequestPermission>().RequestLocationPermission();
        }

        public static bool CheckNotificationPermission()
        {
            return DependencyService.Get<SSInterfaceRequestPermission>().CheckNotificationPersmission();
        }

        public static void RequestNotificationPermission()
        {
            DependencyService.Get<SSInterfaceRequestPermission>().RequestNotificationPermission();
        }

    }
}
