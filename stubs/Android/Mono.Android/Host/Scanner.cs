// Part of the stand-in Android host (the camera behind ZXing.Net.Mobile's scanner): a barcode held
// up to the scanner shown is decoded and delivered through its RaiseScanResult, as the library's
// Android camera code does.
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>Shows a QR code with this text to the scanner page or scanner view shown.</summary>
        public static void Scan(string text)
        {
            Element Scanner = new Element[] { CurrentPage }.Concat(Visible(CurrentPage)).FirstOrDefault(e => e != null && e.GetType().GetMethod("RaiseScanResult") != null);
            if (Scanner == null)
            {
                throw new System.InvalidOperationException("No scanner on " + CurrentPage);
            }
            Scanner.GetType().GetMethod("RaiseScanResult").Invoke(Scanner, new object[] { new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE) });
        }
    }
}
