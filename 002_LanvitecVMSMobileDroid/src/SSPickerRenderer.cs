/*
 * Renders SSPicker on Android with the AppCompat picker, removing its background and keeping the
 * selected text on a single line.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms.Platform.Android.AppCompat;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Lanvitec.VMS.Mobile.SSPicker), typeof(Lanvitec.VMS.Mobile.Droid.SSPickerRenderer))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        public SSPickerRenderer(Android.Content.Context context) : base(context)
		{
		}

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
                // With single-line mode on, a long selected item is cut at its end with an
                // ellipsis rather than wrapping to a second line.
                Control.SetSingleLine(true);
                Control.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            }
        }

    }
}
