/*
 * An AbsoluteLayout subclass used as a page root. Its private helper places an AspectFill
 * background image at the top, full width through proportional flags and 55 units tall.
 */
using Xamarin.Forms;

using PanCardView;

namespace Lanvitec.VMS.Mobile
{
	public class SSAbsoluteLayout : AbsoluteLayout
	{
		public SSAbsoluteLayout()
		{
		}

		private void AddBackground()
		{
			SSImage oImage = new SSImage();
			oImage.Source = "xpay_background";
			oImage.Aspect = Aspect.AspectFill;

			AbsoluteLayout.SetLayoutBounds(oImage, new Rectangle(0, 0, 1, 55));
            AbsoluteLayout.SetLayoutFlags(oImage, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
			this.Children.Add(oImage);
		}
	}
}
