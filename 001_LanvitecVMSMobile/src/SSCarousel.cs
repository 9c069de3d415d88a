/*
 * A carousel that advances itself on a timer started in its constructor, using the property
 * defaults: every 3 seconds the position steps forward and wraps, until AutoScroll is false or the
 * view is collected.
 */
using System;

using Xamarin.Forms;
using static Lanvitec.VMS.Mobile.SSShopping;

namespace Lanvitec.VMS.Mobile
{
	public class SSCarousel : Xamarin.Forms.CarouselView
	{
		public int ItemCount { set; get; } = 0;
		public bool AutoScroll { set; get; } = true;
		public int AutoScrollSeconds { set; get; } = 3;

		public SSCarousel() : base()
		{
			this.ScrollNow();
		}

		private void ScrollNow()
		{
			if (!this.AutoScroll)
			{
				return;
			}

			var self = new WeakReference<SSCarousel>(this);
			Device.StartTimer(TimeSpan.FromSeconds(this.AutoScrollSeconds), () =>
			{
				SSCarousel carousel;
				if (!self.TryGetTarget(out carousel))
				{
					return false;
				}

				try
				{
					// With ItemCount 3, position 2 wraps to 0. With ItemCount 0 the modulo throws,
					// and the catch resets the position to 0.
					carousel.Position = (carousel.Position + 1) % carousel.ItemCount;
				}
				catch
				{
					carousel.Position = 0;
				}

				return carousel.AutoScroll;
			});
		}
	}
}
