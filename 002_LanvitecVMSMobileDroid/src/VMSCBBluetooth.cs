/*
 * Wraps classic Bluetooth for sending bytes to a paired device. Init fetches the default adapter
 * and then signals that it is available; DiscoverDevice reports each bonded device's name and
 * address. Connect records the target and runs InitPrinting, which chains device lookup, socket
 * creation, connection and stream retrieval, stopping at the first step that returns false. Write
 * and Stop use the stored stream and socket, so they rely on an earlier successful Connect.
 */
using System;
using Android.Bluetooth;
using System.IO;

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSCBBluetooth : VMSBluetooth
	{
        /// <summary>
        /// m_Adapter is set by Init and used by both bonded-device lookups, so those need Init to
        /// have succeeded first.
        /// </summary>
        BluetoothAdapter m_Adapter = null;
        BluetoothDevice m_Device = null;
        BluetoothSocket m_Socket = null;
        Stream m_Stream = null;
        VMSBluetoothDevice m_TargetDevice = null;

        public override bool Init()
        {
            if (!GetAdapter()) { return false; }
            _OnAdapterAvailable();
            return true;
        }

        private bool GetAdapter()
        {
            m_Adapter =  BluetoothAdapter.DefaultAdapter;
            if(m_Adapter == null)
            {
                Error("Bluetooth adapter not found!");
                return false;
            }
            return true;
        }

        private bool InitPrinting()
        {
            if (!GetPairedDevice()) { return false; }
            if (!GetPrinterSocket()) { return false; }
            if (!ConnectBluetoothDevice()) { return false; }
            if (!GetConnectionStream()) { return false; }
            return true; ;
        }

        public bool GetPairedDevice()
        {
            var PairedDevices = m_Adapter.BondedDevices;
            // With no bonded devices nothing can match, so the lookup ends early.
            if (PairedDevices.Count <= 0) { return false; }
            foreach (var device in PairedDevices)
            {
                // The comparison ignores case, so a stored address in either case matches.
                string DeviceUUID = device.Address.ToLower();
                if (string.Compare(DeviceUUID, m_TargetDevice.DeviceUUID, true) == 0)
                {
                    m_Device = device;
                    return true;
                }
            }
            return true;
        }

        public bool GetPrinterSocket()
        {
            try
            {
                m_Socket = null;
                // Creates an RFCOMM socket to the service record with this fixed UUID; any
                // exception leaves m_Socket null, so the method returns false.
                Java.Util.UUID uuid = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
                m_Socket = m_Device.CreateRfcommSocketToServiceRecord(uuid);
            }
            catch{}
            return m_Socket != null;

        }

        public bool ConnectBluetoothDevice()
        {
            try
            {
                // Connect blocks until the link is up or throws; a socket that is already
                // connected is reused as it is.
                if (!m_Socket.IsConnected) { m_Socket.Connect(); }
                return true;
            }
            catch {}
            return false;
        }

        private bool GetConnectionStream()
        {
            try
            {
                m_Stream = m_Socket.OutputStream;
                return true;
            }
            catch { };
            return false;
        }

        private void Error(string StrError)
        {
        }

        public override bool DiscoverDevice()
        {
            var PairedDevices = m_Adapter.BondedDevices;
            foreach (var device in PairedDevices)
            {
                // Addresses are trimmed before being reported; GetPairedDevice later compares them
                // with the target's stored address.
                _OnDeviceFound(new VMSBluetoothDevice() { DeviceName = device.Name, DeviceUUID = device.Address.Trim() });
            }
            return true;
        }
        public override bool Connect(VMSBluetoothDevice device)
        {
            m_TargetDevice = device;
            return InitPrinting();
        }

        public override bool Write(byte[] ByteWrite)
        {
            try
            {
                m_Stream.Write(ByteWrite, 0, ByteWrite.Length);
            }
            catch { }
            return true;
        }

        public override void Stop()
        {
            try
            {
                m_Socket.Close();
                m_Stream.Close();
            }
            catch { };
        }
    }
}
