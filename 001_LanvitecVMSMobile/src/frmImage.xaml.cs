/*
 * Shows an image from a URL on a page that closes on tap, can be zoomed by pinching and moved by
 * panning. Pinching anchors the scale at the gesture origin, grows or shrinks it while running,
 * and animates it back into the range 1 to m_DblMaxScale when done. Panning moves the image only
 * while it is zoomed, then animates the offset back inside limits derived from the current scale
 * and anchor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmImage : SSContentPage
	{
		bool m_IsPanned = false;
		double m_DblMaxScale = 4F;
		Point m_PtOriginal = new Point(0,0);
		
		public frmImage(string StrURL)
		{
			this.InitializeComponent();
			
			imgImage.Source = StrURL;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Keeps imgBack drawn above the image so a zoomed image cannot cover it.
			this.layoutRelative.RaiseChild(imgBack);
		}

		private void ImgImage_OnStatus(string Status)
		{

		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Navigation.PopModalAsync();
		}

		private void PinchGestureRecognizer_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
		{
			switch (e.Status)
			{
				case GestureStatus.Started:

					imgImage.AnchorX = e.ScaleOrigin.X;
					imgImage.AnchorY = e.ScaleOrigin.Y;
					break;
				case GestureStatus.Running:
					// Each update's Scale is relative to the previous update, so the values are
					// multiplied together.
					imgImage.Scale *= e.Scale;
					break;
				case GestureStatus.Completed:

					if (imgImage.Scale > m_DblMaxScale)
					{
						// Zoom beyond the maximum or below 1 animates back over 250 ms.
						imgImage.ScaleTo(m_DblMaxScale, 250, Easing.SpringIn);
					}

					if (imgImage.Scale < 1)
					{
						imgImage.ScaleTo(1, 250, Easing.CubicInOut);
					}
					break;
			}
		}

		private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Started:
					m_IsPanned = true;
					// TotalX and TotalY count from the gesture start, so the starting offset is
					// saved and added to them.
					m_PtOriginal = new Point(imgImage.TranslationX, imgImage.TranslationY);
					break;
				case GestureStatus.Running:
					if (imgImage.Scale <= 1 || !m_IsPanned)
						break;
					imgImage.TranslationX = m_PtOriginal.X + e.TotalX;
					imgImage.TranslationY = m_PtOriginal.Y + e.TotalY;
					break;
				case GestureStatus.Completed:
					m_IsPanned = false;

					// A scale below 1 is treated as 1, giving zero limits, so the image returns to
					// the centre.
					var scale = Math.Max(1, imgImage.Scale);

					var maxImageSize = new Size(imgImage.Width * scale, imgImage.Height * scale);

					// For example, width 100, scale 2 and anchor 0.5 give limits of ±50, so an
					// offset of 80 is pulled back to 50.
					var maxPosX = (maxImageSize.Width - imgImage.Width) * imgImage.AnchorX;
					var minPosX = -((maxImageSize.Width - imgImage.Width) * (1 - imgImage.AnchorX));
					var maxPosY = (maxImageSize.Height - imgImage.Height) * imgImage.AnchorY;
					var minPosY = -((maxImageSize.Height - imgImage.Height) * (1 - imgImage.AnchorY));

					var nextX = 0D;
					var nextY = 0D;
					if (imgImage.TranslationX > 0)
					{
						nextX = Math.Min(maxPosX, imgImage.TranslationX);
					}
					else
					{
						nextX = Math.Max(minPosX, imgImage.TranslationX);
					}

					if (imgImage.TranslationY > 0)
					{
						nextY = Math.Min(maxPosY, imgImage.TranslationY);
					}
					else
					{
						nextY = Math.Max(minPosY, imgImage.TranslationY);
					}

					imgImage.TranslateTo(nextX, nextY, 250, Easing.CubicOut);
					break;
			}
		}
	}
}
