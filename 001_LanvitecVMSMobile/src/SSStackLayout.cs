/*
 * StackLayout with an untyped Tag that callers can attach any object to.
 */
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSStackLayout : Xamarin.Forms.StackLayout
    {
        public SSStackLayout() : base()
        { }
        public object Tag { get; set; }
    }
}
