/*
 * Puts text on the device clipboard via Xamarin.Essentials and shows a long confirmation toast on
 * the given page.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSClipboard
    {
        public static void CopyToClipboard(SSContentPage page, string StrText)
        {
            Xamarin.Essentials.Clipboard.SetTextAsync(StrText);
            SSToast.Toast(page, "Copied to clipboard.", ToastDelay.Long);
        }
    }
}
