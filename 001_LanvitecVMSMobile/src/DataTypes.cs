/*
 * Declares the shared enums, a tap callback and the platform-service interfaces (toast, clipboard,
 * progress dialog, permissions, QR images, photo, biometric, location, share, device info) that
 * shared app code calls. Only contracts and constants live here, with no state or implementation.
 */
using Lanvitec;
using System.Json;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public enum ToastDelay
    {
        Long,
        Short
    }
     
    public interface SSInterfaceToast
    {
        /// <summary>
        /// The caller chooses between the two ToastDelay values, Long or Short.
        /// </summary>
        void Notify(string StrText, ToastDelay delay);
    }

    public enum LanguageType
    {
        English,
        Chinese
    }

    public interface SSInterfaceClipboard
    {
        void CopyToClipboard(string StrText);
    }

    public interface VMSInterfaceProgressDialog
    {
        void Show(string StrText);

        void Hide();
    }

    /// <summary>
    /// Kind of operator a list or history is for. The local top-up is named Flexi, Mobile,
    /// Handphone, Domestic or Telecoms by its callers, and international IDD or International.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// Unknown is 0, so an unset OperatorType field defaults to Unknown.
        /// </summary>
        Unknown,
        Flexi,
        /// <summary>
        /// Mobile, Handphone, Domestic and Telecoms share Flexi's value, so they compare equal and
        /// ToString on that value may return any of these names.
        /// </summary>
        Mobile = Flexi,
        Handphone = Flexi,
        Domestic = Flexi,
        Telecoms = Flexi,
        International,
        IDD = International,
        /// <summary>
        /// Numbering continues from International, giving Unknown 0, Flexi 1, International 2,
        /// Softpin 3, GamePin 4, ShoppingVoucher 5.
        /// </summary>
        Softpin,
        GamePin,
        ShoppingVoucher
    }

    public enum ReportType
    {
        All,
        Flexi,
        Softpin,
        Bill
    }

    public enum InsuranceVehicleType
    {
        /// <summary>
        /// Unknown is 0, so an unset vehicle type defaults to Unknown.
        /// </summary>
        Unknown,
        CAR,
        MOTOR,
        TAXI
    }

    public enum BankInChannel
    {
        JOMPAY,
        DuitNow,
        Maybank
    }

    public enum BarcodeFormat
    {
        /// <summary>
        /// QR is the only member and is 0, so default(BarcodeFormat) is QR.
        /// </summary>
        QR
    }

    public delegate void DelegateImageTapped();

    public interface SSInterfaceDeviceInfo
    {
        SSDeviceInfo GetDeviceInfo();
    }

    public interface SSInterfaceRequestPermission
    {
        /// <summary>
        /// Check methods report the state as a bool, while Request methods return nothing, so
        /// callers need a Check call to learn the outcome.
        /// </summary>
        bool CheckNotificationPersmission();
        void RequestNotificationPermission();
        bool CheckCameraPersmission();
        void RequestCameraPermission();
        bool CheckLocationPersmission();
        void RequestLocationPermission();
        bool CheckBluetoothPersmission();
        void RequestBluetoothPermission();
        void RequestAllPermission();
    }

    public interface VMSInterfaceQRCode
    {
        ImageSource GetQRCode(BarcodeFormat Format, string StrText, Size size);
        MemoryStream GetQRPrinterImage(BarcodeFormat Format, string StrText, Size size, int IntPaddingLeft);
    }

    public interface SSInterfaceTakePhoto
    {
        void TakePhoto();
    }

    public interface SSInterfaceBiometric
    {
        bool CheckFingerPrintAvailable();
    }

    public interface SSInterfaceLocation
    {
        void RequestLocationPermission();
    }

    public interface SSInterfaceShare
    {
        void ShareText(string StrText);
    }
}
