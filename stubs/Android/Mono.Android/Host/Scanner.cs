// Part of the stand-in Android host (the camera behind ZXing.Net.Mobile's scanner): a barcode held
// up to the scanner shown is decoded and delivered through its RaiseScanResult, as the library's
// Android camera code does; a QR code on the page shown is read as such a camera reads it.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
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

        /// <summary>The text of the QR code a picture shows, read from its pixels; null for another picture.</summary>
        public static string ReadQR(StreamImageSource picture)
        {
            try
            {
                using (Stream Png = picture.Stream(CancellationToken.None).Result)
                {
                    StbImageSharp.ImageResult Image = StbImageSharp.ImageResult.FromStream(Png, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                    ZXing.LuminanceSource Pixels = new ZXing.RGBLuminanceSource(Image.Data, Image.Width, Image.Height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32);
                    // A picture the host's QR writer made is a pure code; read as a photo, about one
                    // in 150 of them fails to decode.
                    ZXing.Result Read = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(Pixels)),
                        new System.Collections.Generic.Dictionary<ZXing.DecodeHintType, object> { { ZXing.DecodeHintType.PURE_BARCODE, true } });
                    return Read == null ? null : Read.Text;
                }
            }
            catch (System.Exception)
            {
                // Not a picture the camera can read.
                return null;
            }
        }
    }
}
