/*
 * Reports paired Bluetooth devices to a caller's callback. GetBluetoothDevice stores the callback,
 * creates a VMSCBBluetooth and wires its events, then calls Init. Once the adapter is available,
 * DiscoverDevice walks the bonded devices, and each device it reports is forwarded to the stored
 * callback.
 */
using Android.Bluetooth;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSAvailableBluetoothDevice))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSAvailableBluetoothDevice : VMSInterfaceAvailableBluetoothDevice
	{
        VMSCBBluetooth m_Bluetooth;
        DelegateDeviceFound m_DelegateDeviceFound;
		public VMSAvailableBluetoothDevice()
		{
		}

        bool VMSInterfaceAvailableBluetoothDevice.GetBluetoothDevice(DelegateDeviceFound delegateDeviceFound)
        {
            m_DelegateDeviceFound = delegateDeviceFound;
            m_Bluetooth = new VMSCBBluetooth();
            m_Bluetooth.OnAdapterAvailable += Bluetooth_OnAdapterAvailable;
            m_Bluetooth.OnDeviceFound += Bluetooth_OnDeviceFound;
            m_Bluetooth.Init();
            return true;
        }

        private void Bluetooth_OnAdapterAvailable()
        {
            m_Bluetooth.DiscoverDevice();
        }

        private void Bluetooth_OnDeviceFound(VMSBluetoothDevice device)
        {
            m_DelegateDeviceFound(device);
        }
    }
}
