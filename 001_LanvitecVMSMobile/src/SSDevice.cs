/*
 * Exposes device identity strings from the platform's SSInterfaceDeviceInfo service. GetDeviceInfo
 * fetches the info once and caches it in deviceInfo. The five static fields copy its values when
 * the class is first used. LongUID joins those copies with dots, in the order manufacturer,
 * platform, name, model, UUID.
 */
using Lanvitec.VMS.Mobile;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSDevice
    {
        private static SSDeviceInfo deviceInfo;

        // unique long ID
        public static string LongUID
        {
            get
            {
                return Manufacturer + '.' + Platform + '.' + Name + '.' + Model + '.' + UUID;
            }
        }

        public static SSDeviceInfo DeviceInfo
        {
            get
            {
                return GetDeviceInfo();
            }
        }

        public static string Manufacturer = DeviceInfo.Manufacturer;
        public static string Platform = DeviceInfo.Platform;
        public static string Name = DeviceInfo.Name;
        public static string Model = DeviceInfo.Model;
        public static string UUID = DeviceInfo.UUID;

        private static SSDeviceInfo GetDeviceInfo()
        {
            if (deviceInfo != null)
                return deviceInfo;

            deviceInfo = DependencyService.Get<SSInterfaceDeviceInfo>().GetDeviceInfo();
            return deviceInfo;
        }
    }
}
