/*
 * Abstract base for a Bluetooth transport: subclasses implement Init, DiscoverDevice, Connect,
 * Write and Stop, and report progress by calling the protected raiser methods, which fire the
 * public events only when a handler is attached. DisplayAlert shows a one-button message on the
 * current Xamarin.Forms main page.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public abstract class VMSBluetooth : SSBase
    {
        public event DelegateAdapterAvailable OnAdapterAvailable;
        public event DelegateDeviceFound OnDeviceFound;
        public event DelegateDeviceConnected OnDeviceConnected;

        public VMSBluetooth()
        {
        }


        public abstract Boolean Init();
        public abstract Boolean DiscoverDevice();
        public abstract Boolean Connect(VMSBluetoothDevice device);
        public abstract Boolean Write(byte[] ByteWrite);
        public abstract void Stop();

        /// <summary>
        /// Each raiser returns quietly when nothing is subscribed, so subclasses can call them
        /// without checking.
        /// </summary>
        protected void _OnDeviceFound(VMSBluetoothDevice device)
        {
            if (OnDeviceFound == null) return;
            OnDeviceFound(device);
        }
        protected void _OnAdapterAvailable()
        {
            if (OnAdapterAvailable == null) return;
            OnAdapterAvailable();
        }
        protected void _OnDeviceConnected()
        {
            if (OnDeviceConnected == null) return;
            OnDeviceConnected();
        }



        protected void DisplayAlert(string StrTitle, string StrMessage)
        {
            // The returned task is not awaited, so the caller carries on before the alert is
            // dismissed.
            Xamarin.Forms.Application.Current.MainPage.DisplayAlert(StrTitle, StrMessage, "OK");
        }
    }
}
