/*
 * Draws a QR code, or a Codabar barcode for any other format, with ZXing to an Android bitmap and
 * encodes it as PNG in memory. The result is served either as a Xamarin.Forms ImageSource or,
 * through SSImageConvertor.GetPrinterImage, as printer image data with left padding.
 */
using Xamarin.Forms;
using System.IO;
using ZXing.Mobile;
using ZXing.Common;
using Android.Graphics;
using ZXing.Rendering;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSQRCode))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSQRCode : VMSInterfaceQRCode
	{

        public ImageSource GetQRCode(BarcodeFormat Format, string StrText,Size size)
		{
            // Forms calls this factory each time it needs the stream, so every load renders the
            // code again.
            return ImageSource.FromStream(() =>
            {
                return GetQRMemoryStream(Format, StrText, size);
            });
        }

        public MemoryStream GetQRPrinterImage(BarcodeFormat Format, string StrText, Size size, int IntPaddingLeft)
        {
            MemoryStream Stream = GetQRMemoryStream(Format, StrText, size);
            return GetPrinterImageByteByMemoryStream(Stream, IntPaddingLeft);
        }

        private MemoryStream GetQRMemoryStream(BarcodeFormat Format, string StrText, Size size)
        {
            var QRWriter = new BarcodeWriter
            {
                Format = (Format == BarcodeFormat.QR) ? ZXing.BarcodeFormat.QR_CODE : ZXing.BarcodeFormat.CODABAR,
                Options =  new EncodingOptions { Height = (int)size.Height, Width = (int)size.Width }
            };

            QRWriter.Renderer = new BitmapRenderer();

            Android.Graphics.Bitmap barcodeImage = QRWriter.Write(StrText);

            MemoryStream ms = new MemoryStream();
            barcodeImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
            // Compress leaves the position at the end of the stream; rewinding to 0 lets the
            // reader decode from the start.
            ms.Position = 0;
            return ms;
        }

        private MemoryStream GetPrinterImageByteByMemoryStream(MemoryStream stream,int IntPaddingLeft)
        {
            SSImageConvertor ImageConvertor = new SSImageConvertor();
            return ImageConvertor.GetPrinterImage(stream, IntPaddingLeft);
        }
    }
}
