/*
 * Registers SSDatePickerRenderer as the Android renderer for SSDatePicker, so each one is shown as
 * a native date picker whose background drawable is replaced by a transparent one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using static Android.Resource;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Lanvitec.VMS.Mobile.SSDatePicker), typeof(Lanvitec.VMS.Mobile.Droid.SSDatePickerRenderer))]

namespace Lanvitec.VMS.Mobile.Droid
{
	public class SSDatePickerRenderer : DatePickerRenderer
    {
        public SSDatePickerRenderer(Android.Content.Context context) : base(context)
		{
		}
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            // Control can be null after the base call, so the background is only set when a native
            // view exists.
            if( Control != null ) 
		    {
               Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent); 
            }
        }
    }
}
