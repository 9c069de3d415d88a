/*
 * Shows the PIN settings buttons that fit the current state, and opens a modal PIN form in create,
 * change or disable mode. Button visibility is recomputed from SSGlobal.HasPIN each time the page
 * appears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmPinControl : SSContentPage
	{
		public frmPinControl()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Recomputed here and in OnAppeared so the buttons reflect any PIN change made in the
			// modal form.
			VisiblizeControl();
		}

		protected override void OnAppeared()
		{
			base.OnAppeared();
			VisiblizeControl();
		}

		// Button Events

		private void cmdEnable_Clicked(object sender, EventArgs e)
		{
			Navigation.PushModalAsync(new frmPinForm(frmPinForm.PINChoise.Create));
		}

		private void cmdChangePin_Clicked(object sender, EventArgs e)
		{
			Navigation.PushModalAsync(new frmPinForm(frmPinForm.PINChoise.Change));
		}

		private async void cmdDisable_Clicked(object sender, EventArgs e)
		{
			frmPinForm _frm = new frmPinForm(frmPinForm.PINChoise.Disable);
			await Navigation.PushModalAsync(_frm);
		}

		// Method

		private void VisiblizeControl()
		{
			bool bPin = SSGlobal.HasPIN;

			// Enable shows only without a PIN; change and disable show only with one.
			cmdEnable.IsVisible = !bPin;
			cmdChangePin.IsVisible = bPin;
			cmdDisable.IsVisible = bPin;
		}
	}
}
