/*
 * Shows a short message: a native toast on Android and a dialog elsewhere.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSToast
    {
        public static void Toast(SSContentPage page, string StrText, ToastDelay delay)
        {
            // Only Android honours the delay; other platforms show an alert titled VMS on the
            // given page, with a localised OK button.
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<SSInterfaceToast>().Notify(StrText, delay);
            }
            else
            {
                SSLanguageController languageController = new SSLanguageController();
                page.DisplayAlert("VMS", StrText, languageController.OK);
            }
        }
    }
}
