// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanningOptions (not served here): only the
// members this app calls.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    /// <summary>
    /// How the camera scanner decodes. Unset nullable flags leave the decoder's own default.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        public MobileBarcodeScanningOptions()
        {
            PossibleFormats = new List<BarcodeFormat>();
            DelayBetweenContinuousScans = 1000;
        }

        /// <summary>
        /// Formats to decode; an empty list means all formats.
        /// </summary>
        public List<BarcodeFormat> PossibleFormats { get; set; }

        public bool? AutoRotate { get; set; }

        public bool? PureBarcode { get; set; }

        public bool? TryHarder { get; set; }

        public bool? TryInverted { get; set; }

        public bool? UseFrontCameraIfAvailable { get; set; }

        /// <summary>
        /// Use the platform's own barcode decoder where there is one.
        /// </summary>
        public bool UseNativeScanning { get; set; }

        /// <summary>
        /// Milliseconds to wait after a result before the next one is delivered.
        /// </summary>
        public int DelayBetweenContinuousScans { get; set; }
    }
}
