/*
 * Contract for a device search that passes found devices to the DelegateDeviceFound callback and
 * returns a bool.
 */
using Lanvitec;

namespace Lanvitec.VMS.Mobile
{
    public interface VMSInterfaceAvailableBluetoothDevice
    {
        bool GetBluetoothDevice(DelegateDeviceFound delegateDeviceFound);
    }
}
