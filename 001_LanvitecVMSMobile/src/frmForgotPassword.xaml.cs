/*
 * Collects a mobile number on a modal page and sends a forgot-password request through a web
 * service object, showing a spinner while it runs. Submit checks the input, disables itself and
 * starts the request, and completion re-enables it, then reports the result.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmForgotPassword : SSContentPage
	{
		protected override bool IsLoginPage => true;

		private SSWebServiceForgotPassword m_Web;

		public frmForgotPassword()
		{
			InitializeComponent();
		}

		private void Submit_Clicked(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(txtNumber.Text))
			{
				DisplayAlert(Title, "Please enter your mobile number to continue.", LanguageController.OK);
				return;
			}

			// Stops repeat taps from starting a second request while one is running;
			// Web_OnCompleted turns it back on.
			cmdSubmit.IsEnabled = false;
			ForgotPassword();
		}

		private void Cancel_Clicked(object sender, EventArgs e)
		{
			Navigation.PopModalAsync();
		}

		private void ForgotPassword()
		{
			// Handlers are attached before Start so the start and completion events are not
			// missed.
			m_Web = new SSWebServiceForgotPassword(txtNumber.Text.Trim());
			m_Web.OnStarted += Web_OnStarted;
			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.Start();
		}

		private void Web_OnStarted()
		{
			loading.IsRunning = true;
			loading.IsVisible = true;
		}

		private async void Web_OnCompleted()
		{
			loading.IsRunning = false;
			loading.IsVisible = false;
			cmdSubmit.IsEnabled = true;

			// On failure the page stays open with the service's Status text, so the user can
			// retry.
			if (!m_Web.Successful)
			{
				await DisplayAlert(Title, m_Web.Status, LanguageController.OK);
				return;
			}

			await DisplayAlert(Title, "Successfully submitted", LanguageController.OK);
			await Navigation.PopModalAsync();
		}
	}
}
