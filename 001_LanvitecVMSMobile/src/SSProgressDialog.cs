/*
 * Shows and hides a platform progress dialog through DependencyService; ShowDialog displays the
 * given message and Hide dismisses it.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSProgressDialog
    {
        public SSProgressDialog()
        {
        }

        public void ShowDialog(string StrMessage)
        {
            DependencyService.Get<VMSInterfaceProgressDialog>().Show(StrMessage);
        }

        public void Hide()
        {
            DependencyService.Get<VMSInterfaceProgressDialog>().Hide();
        }
    }
}
