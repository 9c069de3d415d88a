/*
 * Renders a string as a 500 by 500 QR code image through the platform VMSInterfaceQRCode service.
 */
using Xamarin.Forms;

using ZXing.Net.Mobile.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSQRCode
    {
        public static ImageSource GetQRCode(string StrContent)
        {
            return DependencyService.Get<VMSInterfaceQRCode>().GetQRCode(BarcodeFormat.QR, StrContent, new Size(500,500));
        }
    }
}
