/*
 * Picker subclass adding no behaviour, only a distinct type.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSPicker : Xamarin.Forms.Picker
    {
        public SSPicker() : base() { }
    }
}
