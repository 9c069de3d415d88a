/*
 * Shows and hides one spinner progress dialog, created together with this instance; Show and
 * ShowDialog behave the same, and each call reconfigures that dialog before showing it.
 */
using Android.App;
using Android.OS;
[assembly: Xamarin.Forms.Dependency(typeof(Lanvitec.VMS.Mobile.Droid.VMSProgressDialogInterface))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class VMSProgressDialogInterface : VMSInterfaceProgressDialog
    {
        SSProgressDialog progress = new SSProgressDialog(Xamarin.Forms.Forms.Context);
		public VMSProgressDialogInterface()
		{
		}

		public void Hide()
		{
			progress.Hide();
		}

        public void Show(string StrText)
        {
           ShowDialog(StrText);
        }

        public void ShowDialog(string StrText)
        {
            // Any exception while the dialog is set up or shown is swallowed, so a failed show
            // leaves no dialog and raises no error.
            try
            {
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage(StrText);
                progress.SetCancelable(true);
                progress.Show();
            }
            catch {}
        }
    }
}
