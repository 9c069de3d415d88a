/*
 * A page whose content is an SSAbsoluteLayout holding a 55-unit top bar with a MainContent view
 * below it, sized to the remaining height on appearance and on every size allocation. The base
 * constructor runs first, then Content is set, then the bar and MainContent are added.
 */
using System;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
	public abstract class SSContentPageAbsolute : SSContentPage
	{
		public View MainContent { set; get; } = null;
		public SSAbsoluteLayout m_MainLayout = new SSAbsoluteLayout();

		private viewContentTop m_Bar = new viewContentTop();

		public SSContentPageAbsolute() : base()
		{
			// This private Init is separate from SSContentPage.Init. It must run before InitBar,
			// which casts Content to SSAbsoluteLayout.
			this.Init();
			this.InitBar();
		}

		private void Init()
		{
			this.Content = this.m_MainLayout;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// MainContent starts 55 down with proportional width and the remaining height, matching the bar
			// height.
			AbsoluteLayout.SetLayoutBounds(this.MainContent, new Rectangle(0, 55, 1, Math.Max(0, this.Height - 55)));
            AbsoluteLayout.SetLayoutFlags(this.MainContent, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
 		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// A height of 600 gives MainContent y 55 and height 545. Math.Max keeps the height at
			// 0 when the height is below 55, such as -1 before layout.
			AbsoluteLayout.SetLayoutBounds(this.MainContent, new Rectangle(0, 55, 1, Math.Max(0, height - 55)));
		}
 

        private void InitBar()
		{
			SSAbsoluteLayout oLayout = (SSAbsoluteLayout)this.Content;
			MainContent = new ContentView();
			// Title is copied once here, so a Title set later, including one set in a derived
			// constructor, does not reach the bar.
			this.m_Bar.Title = this.Title;

			AbsoluteLayout.SetLayoutBounds(this.m_Bar, new Rectangle(0, 0, 1, 55));
 			AbsoluteLayout.SetLayoutFlags(this.m_Bar, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

			oLayout.Children.Add(this.m_Bar);
			oLayout.Children.Add(MainContent);
		}
	}
}
