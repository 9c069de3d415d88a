/*
 * Editor whose Text hides the base property and reads null as an empty string; SSEditorPlain adds
 * nothing.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSEditor : Xamarin.Forms.Editor
    {
        public new string Text
        {
            get
            {
                if (base.Text == null) { return ""; }
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }

    public class SSEditorPlain : SSEditor { }
}
