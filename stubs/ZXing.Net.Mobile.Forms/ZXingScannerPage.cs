// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage (not served here): only the members
// this app calls.
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// A page holding a scanner view under an overlay. Scanning starts when the page appears and
    /// stops when it disappears.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        private readonly ZXingScannerView m_Scanner;

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            m_Scanner = new ZXingScannerView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            if (options != null)
            {
                m_Scanner.Options = options;
            }
            m_Scanner.OnScanResult += Scanner_OnScanResult;

            View overlay = customOverlay;
            if (overlay == null)
            {
                overlay = new ZXingDefaultOverlay
                {
                    TopText = "Hold your phone up to the barcode",
                    BottomText = "Scanning will happen automatically"
                };
            }

            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grid.Children.Add(m_Scanner);
            grid.Children.Add(overlay);
            Content = grid;
        }

        /// <summary>
        /// Whether the page's camera is running.
        /// </summary>
        public bool IsScanning
        {
            get { return m_Scanner.IsScanning; }
            set { m_Scanner.IsScanning = value; }
        }

        public void AutoFocus()
        {
            m_Scanner.AutoFocus();
        }

        /// <summary>
        /// Delivers a decoded barcode through the page's scanner view to the OnScanResult
        /// handlers.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            m_Scanner.RaiseScanResult(result);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_Scanner.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            m_Scanner.IsScanning = false;
            base.OnDisappearing();
        }

        private void Scanner_OnScanResult(Result result)
        {
            ScanResultDelegate handler = OnScanResult;
            if (handler != null)
            {
                handler(result);
            }
        }
    }
}
