/*
 * Declares no-argument callbacks for adapter and connection events, a discovery callback carrying
 * a VMSBluetoothDevice, an error callback with a message, and a platform enum.
 */
using Lanvitec;
using Lanvitec.Security;
using System.Json;

namespace Lanvitec.VMS.Mobile
{
    public delegate void DelegateAdapterAvailable();
    public delegate void DelegateDeviceConnected();
    public delegate void DelegateDeviceFound(VMSBluetoothDevice device);
    public delegate void DelegateError(string StrError);

    public enum DeviceType
    {
        iOS,
        Android
    }
}
