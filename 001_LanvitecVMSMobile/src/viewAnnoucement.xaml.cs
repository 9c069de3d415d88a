/*
 * Displays an announcement overlay. ShowDialog fills it from an SSAnnouncement and fades it in.
 * The background, the close icon and the close button all call Hide. The close button first saves
 * the announcement key as dismissed if the checkbox is ticked.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewAnnoucement : ContentView
    {
        public string Message
		{
			get
			{
				return this.lblMessage.Text;
			}
			set
			{
				this.lblMessage.Text = value;
			}
		}

		private string m_StrID { get; set; } = "";
		private string m_StrURL { get; set; } = "";

        public viewAnnoucement()
        {
            InitializeComponent();
		}

		private void pnlBackground_Tapped(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void imgClose_Tapped(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void lblURL_Tapped(object sender, EventArgs e)
		{
			Launcher.OpenAsync(m_StrURL);
		}

		private void pnlDontShowAgain_Tapped(object sender, EventArgs e)
		{
			// Lets the whole row toggle the checkbox.
			chkDontShowAgain.IsChecked = !chkDontShowAgain.IsChecked;
		}

		private void cmdClose_Clicked(object sender, EventArgs e)
		{
			if (chkDontShowAgain.IsChecked)
			{
				// Uses the key stored by the latest ShowDialog call.
				SSNotice.SaveNoticeKeyDontShow(m_StrID);
			}
			this.Hide();
		}

		public void ShowDialog(SSAnnouncement announcement)
		{
			this.IsVisible = true;
			m_StrID = announcement.KeyID;
			this.lblMessage.Text = announcement.Message;
			m_StrURL = announcement.URL;
			// The link shows only when the URL has non-blank text.
			this.lblURL.IsVisible = m_StrURL.Trim().Length > 0;
			// A blank image falls back to the "logologin" source.
			this.imgAnnouncement.Source = announcement.Image.Trim().Length > 0 ? announcement.Image : "logologin";
			this.FadeTo(1, 1);
		}

		public void Hide()
		{
			// Visibility is cleared only after the 500 ms fade ends, on the main thread, because
			// the continuation may run elsewhere.
			this.FadeTo(0, 500).ContinueWith((result) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					this.IsVisible = false;
				});
			});
		}
    }
}
