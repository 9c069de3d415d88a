/*
 * A bottom sheet that starts hidden. Show makes it visible and slides the templated main layout up
 * from one layout height below its rest position over 250 ms. Close slides it back down and hides
 * the view once the slide ends. LayoutMain is set only in OnApplyTemplate, so Show, Close and
 * FormHeight need the template applied first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viewActionSheet : ContentView
	{
		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(string), typeof(viewActionSheet), null, BindingMode.TwoWay);

        public static readonly BindableProperty LocationXProperty =
            BindableProperty.Create(nameof(LocationX), typeof(string), typeof(viewActionSheet), null, BindingMode.TwoWay);

        public string Title
        {
            // Yields null instead of throwing when no title is stored.
            get { return this.GetValue(TitleProperty)?.ToString(); }
            set { SetValue(TitleProperty, value); }
        }

        public string LocationX
        {
            get { return this.GetValue(LocationXProperty)?.ToString(); }
            set { SetValue(LocationXProperty, value); }
        }

        public StackLayout LayoutMain;

        public double FormHeight {
            set
            {
                LayoutMain.HeightRequest = value;
            }
        }
                    
        public viewActionSheet()
		{
			InitializeComponent();

            this.IsVisible = false;
        }

        void cmdClose_Tapped(object sender, System.EventArgs e)
        {
            this.Close();
        }

        public void Show()
        {
            this.IsVisible = true;
            // The zero-length move places the panel off-screen so the next move animates it
            // upward.
            this.LayoutMain.TranslateTo(this.LayoutMain.X, this.LayoutMain.Height, 0).ContinueWith((result) =>
            {
                this.LayoutMain.TranslateTo(this.LayoutMain.X, 0, 250, Easing.CubicOut).ContinueWith((result2) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                    });
                });
            });
        }

        public void Close()
        {
            // Hiding waits for the slide to finish, and runs on the main thread because the
            // continuation may not.
            this.LayoutMain.TranslateTo(this.LayoutMain.X, this.LayoutMain.Height, 250, Easing.SpringIn).ContinueWith((result) =>
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsVisible = false;
                });
            });
        }


        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Stays null if the template has no part named layoutMain.
            this.LayoutMain = (StackLayout)this.GetTemplateChild("layoutMain");
        }
    }
}
