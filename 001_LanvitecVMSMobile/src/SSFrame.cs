/*
 * Frame subclass adding no behaviour of its own, only a distinct type.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSFrame : Xamarin.Forms.Frame
    {
        public SSFrame() : base() { }
    }
}
