/*
 * Hands plain text to the Xamarin.Essentials share request and returns without awaiting it.
 */
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile {
    public class SSSharing {
        public static void ShareText(string StrText) {
            Share.RequestAsync(new ShareTextRequest {
                Text = StrText,
            });
        }
    }
}
