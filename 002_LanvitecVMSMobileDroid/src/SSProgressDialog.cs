using Android.App;
using Android.Content;

namespace Lanvitec.VMS.Mobile.Droid
{
	/// <summary>
	/// The app's progress dialog on Android: a plain ProgressDialog, on which
	/// VMSProgressDialogInterface sets the spinner style, message and cancel behaviour.
	/// </summary>
	public class SSProgressDialog : ProgressDialog
	{
		public SSProgressDialog(Context context) : base(context)
		{
		}
	}
}
