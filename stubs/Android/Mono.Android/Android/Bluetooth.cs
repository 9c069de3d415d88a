// Stand-in for Mono.Android's Android.Bluetooth: one adapter with one paired printer
// (Host.PrinterName, Host.PrinterAddress); its RFCOMM socket appends every byte it is sent to
// Host.PrinterFile.
using System.Collections.Generic;
using System.IO;
using AndroidHost;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        private static readonly BluetoothAdapter s_Default = new BluetoothAdapter();

        private BluetoothAdapter()
        {
        }

        public static BluetoothAdapter DefaultAdapter
        {
            get { return s_Default; }
        }

        public ICollection<BluetoothDevice> BondedDevices
        {
            get { return new List<BluetoothDevice> { new BluetoothDevice(Host.PrinterName, Host.PrinterAddress) }; }
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        /// <summary>
        /// This stub ignores the UUID; Android uses it to look up the service on the remote device.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid)
        {
            return new BluetoothSocket(this);
        }
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        private Stream m_OutputStream;

        internal BluetoothSocket(BluetoothDevice device)
        {
            RemoteDevice = device;
        }

        public BluetoothDevice RemoteDevice { get; private set; }

        public bool IsConnected { get; private set; }

        public Stream OutputStream
        {
            get
            {
                if (!IsConnected)
                {
                    throw new IOException("socket not connected");
                }
                return m_OutputStream;
            }
        }

        /// <summary>
        /// In this stub, Connect checks no device and writes to Host.PrinterFile. On Android,
        /// Connect blocks and throws IOException when the device cannot be reached.
        /// </summary>
        public void Connect()
        {
            // Unbuffered, so each write reaches the file at once, as bytes reach a printer.
            m_OutputStream = new FileStream(Host.PrinterFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, 1);
            IsConnected = true;
            Host.Print("[printer] connected to " + RemoteDevice.Name + " (" + RemoteDevice.Address + ")");
        }

        public void Close()
        {
            if (m_OutputStream != null)
            {
                m_OutputStream.Close();
            }
            IsConnected = false;
            Host.Print("[printer] closed; " + Host.PrinterFile + " holds " + new FileInfo(Host.PrinterFile).Length + " bytes");
        }
    }
}

namespace Android.Locations
{
    /// <summary>
    /// The Droid code imports this namespace but calls nothing in it.
    /// </summary>
    public sealed class LocationManager : Java.Lang.Object
    {
    }
}
