
/*
 * Holds one instance method, Store, taking a name and an object value.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSSharedPreference
    {
        public void Store(string StrName, object Value)
        {
        }
    }
}
