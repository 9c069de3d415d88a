/*
 * Prints a receipt through a new VMSCBBluetoothPrinter and, once that printer raises OnCompleted,
 * calls DocumentPrinted on the receipt as a VMSInterfacePrinterDelegate.
 */
using Plugin.CurrentActivity;
using Android.Graphics;
using Android.Views;
using Android.Widget;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.SSReceiptPrinting))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSReceiptPrinting : VMSInterfacePrintReceipt
	{
        VMSCBBluetoothPrinter m_Bluetooth = null;
        VMSReceiptBase m_Receipt = null;
		public SSReceiptPrinting()
		{
		}

        public void PrintReceipt(VMSReceiptBase receipt)
        {
            m_Receipt = receipt;

            m_Bluetooth = new VMSCBBluetoothPrinter(receipt);
            m_Bluetooth.OnCompleted += Bluetooth_OnCompleted;
            m_Bluetooth.Start();
        }

        private void Bluetooth_OnCompleted()
        {
            // If the receipt isn't a VMSInterfacePrinterDelegate the cast throws, and the empty
            // catch ignores it.
            try
            {
                ((VMSInterfacePrinterDelegate)m_Receipt).DocumentPrinted();
            }
            catch {}
        }
    }
}
