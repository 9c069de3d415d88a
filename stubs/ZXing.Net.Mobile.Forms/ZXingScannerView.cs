// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView (not served here): only the members
// this app calls.
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// The camera preview that decodes barcodes. The camera is a device: whoever plays it (the
    /// platform renderer, a host or a test) delivers a decoded barcode with RaiseScanResult.
    /// </summary>
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public static readonly BindableProperty OptionsProperty =
            BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView),
                defaultValueCreator: bindable => new MobileBarcodeScanningOptions());

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public MobileBarcodeScanningOptions Options
        {
            get { return (MobileBarcodeScanningOptions)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        /// <summary>
        /// Whether the camera is running.
        /// </summary>
        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        /// <summary>
        /// Whether camera frames are decoded while scanning.
        /// </summary>
        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        /// <summary>
        /// Asks the camera to focus; there is no lens to move here.
        /// </summary>
        public void AutoFocus()
        {
        }

        /// <summary>
        /// Delivers a decoded barcode to the OnScanResult handlers. As in the library, this does
        /// not look at IsScanning or IsAnalyzing; the camera side only calls it while both are on.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            ScanResultDelegate handler = OnScanResult;
            if (handler != null)
            {
                handler(result);
            }
        }
    }
}
