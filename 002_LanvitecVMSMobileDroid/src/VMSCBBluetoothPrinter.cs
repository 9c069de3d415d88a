/*
 * Sends one receipt to the Bluetooth device whose address is saved in settings. Start creates a
 * VMSCBBluetooth and calls Init; once the adapter is available, Connect runs on a new thread,
 * which keeps the blocking socket work off the caller's thread. That thread connects, writes the
 * receipt's bytes, waits, closes the link and raises OnCompleted. An empty saved address or a
 * failed connection ends the thread without raising OnCompleted.
 */
using System;
using Android.Bluetooth;
using System.Threading;

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSCBBluetoothPrinter
	{
        VMSCBBluetooth m_Bluetooth;
        VMSReceiptBase m_Receipt;
        public event VMSReceiptBase.DelegatePrintingCompleted OnCompleted;
        Thread m_ThreadWorker;

        public VMSCBBluetoothPrinter(VMSReceiptBase receipt)
		{
            m_Receipt = receipt;
		}
        public void Start()
        {
            m_Bluetooth = new VMSCBBluetooth();
            m_Bluetooth.OnAdapterAvailable += Bluetooth_OnAdapterAvailable;
            m_Bluetooth.Init();
        }

        private void Bluetooth_OnAdapterAvailable()
        {
            m_ThreadWorker = new Thread(Connect);
            m_ThreadWorker.Start();
        }

        private void Connect()
        {
            string DeviceUUID = SSSetting.ReadSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID, "");
            if (DeviceUUID.Trim().Length <= 0) { return; }
            VMSBluetoothDevice Target = new VMSBluetoothDevice() { DeviceUUID = DeviceUUID };
            if (!m_Bluetooth.Connect(Target)){ return; }
            PrintReceipt();
            // Waits 4 seconds before Stop closes the socket and stream that the bytes were written
            // to.
            System.Threading.Thread.Sleep(4000);
            m_Bluetooth.Stop();
            _OnCompleted();
        }

        private void PrintReceipt()
        {
            byte[] ByteToPrint = m_Receipt.GetBytes();
            m_Bluetooth.Write(ByteToPrint);
        }

        private int FindNewLine(byte[] ByteData, int IntOffset)
        {
            for(int a = 0; a < ByteData.Length;a++)
            {
                if(ByteData[IntOffset+a] == '\n')
                {
                    return a + 1;
                }
            }
            return 9999999;
        }

        private byte[] ReadBytes(byte[] ByteData, int IntOffset,int IntRead)
        {

            byte[] ByteRead = new byte[IntRead];

            for (int a = 0; a < IntRead; a++)
            {
                ByteRead[a] = ByteData[IntOffset+a];
            }

            return ByteRead;
        }

        private void _OnCompleted()
        {
            // Raising the event with no subscribers would throw a NullReferenceException, hence
            // the check.
            if (OnCompleted == null) { return; }
            OnCompleted();
        }
    }
}
