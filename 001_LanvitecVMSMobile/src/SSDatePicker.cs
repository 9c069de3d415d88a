/*
 * DatePicker subclass with no added behaviour, only a distinct type.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSDatePicker : Xamarin.Forms.DatePicker
    {
        public SSDatePicker() : base() { }
    }
}
