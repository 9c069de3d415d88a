/*
 * Modal page that reads a QR code with the camera and reports the decoded text through the
 * OnScanned event once the page closes. The constructor configures the scanner, OnAppearing starts
 * it, and a scan result stores the text in CustomerGUID and pops the modal. OnDisappearing then
 * raises the event with whatever CustomerGUID holds at that moment.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing;

using Lanvitec.VMS.Mobile;

namespace Lanvitec.VMS.Mobile
{
    public delegate void DelegateOnScanned(string StrText);

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLCustomerScan : SSContentPage
    {
        public event DelegateOnScanned OnScanned;
        /// <summary>
        /// OnDisappearing passes this value on even if nothing was scanned, so it may still be the
        /// initial empty string.
        /// </summary>
        public string CustomerGUID { get; set; } = "";

        public frmMLCustomerScan()
        {
            InitializeComponent();
            //設定參數 
            EnableScanner();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //開始掃描功能;
            Scanner.IsScanning = true;
            Scanner.IsAnalyzing = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            //執行事件;
            _OnScanned(CustomerGUID);
        }

        private void EnableScanner()
        {
            try
            {
                Scanner.Options = new MobileBarcodeScanningOptions()
                {
                    UseFrontCameraIfAvailable = false,
                    PossibleFormats = new List<ZXing.BarcodeFormat>(),
                    TryHarder = true,
                    AutoRotate = false,
                    TryInverted = true,
                    DelayBetweenContinuousScans = 2000
                };

                Scanner.IsVisible = true;
                // The formats list starts empty, so QR_CODE is the only format that is decoded.
                Scanner.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
                
                //條碼掃描取得內容後轉成文字;
                Scanner.OnScanResult += (ZXing.Result result) =>
                {
                    if (Scanner.IsScanning)
                    {
                        Scanner.AutoFocus();
                    }

                    //BeginInvokeOnMainThread;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (result != null)
                        {
                            CustomerGUID = result.Text;
                            // Closing the modal leads to OnDisappearing, which raises OnScanned
                            // with this text.
                            Navigation.PopModalAsync();
                        }
                    });
                };
            }
            catch (Exception ex)
            {                
                Console.Write(ex);
            }
        }

        void _OnScanned(string StrText)
        {
            // The null check skips the call when no handler is subscribed.
            if (OnScanned != null)
            {
                OnScanned(StrText);
            }
        }
    }
}
