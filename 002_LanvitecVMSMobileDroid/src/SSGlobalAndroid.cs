/*
 * Shared static Activity that the permission requests use; it starts as null.
 */
using Android.App;
using Lanvitec.VMS;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSGlobalAndroid
	{
        static public Activity CurrentActivity = null;
    }
}
