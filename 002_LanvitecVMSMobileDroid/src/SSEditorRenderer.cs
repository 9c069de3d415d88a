/*
 * Renders SSEditor on Android as a native text box set to three lines, with a transparent
 * background and no bottom or end padding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Text;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Lanvitec.VMS.Mobile.SSEditor), typeof(Lanvitec.VMS.Mobile.Droid.SSEditorRenderer))]
namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSEditorRenderer : EditorRenderer
	{
       public SSEditorRenderer (Android.Content.Context context) : base(context)
		{
		}

       /// <summary>
       /// These overrides report zero for bottom padding, end padding and the bottom padding
       /// offset, whatever the base view would report.
       /// </summary>
       public override int PaddingBottom => 0;

       protected override int BottomPaddingOffset
        {
            get { return 0; }
        }

        public override int PaddingEnd => 0;

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Control may be null here, so it is accessed conditionally.
            Control?.SetLines(3);
            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent); 
            }
        }
    }
}
