/*
 * Loads the user list from a web service whenever the page appears or is pulled to refresh,
 * showing a progress dialog meanwhile. It then binds the records to the list, or alerts with the
 * service status on failure.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmMLViewUser : SSContentPage
	{
		/// <summary>
		/// Replaced on every load, so the completion handler reads results from the latest request.
		/// </summary>
		private SSWebServiceMLGetUserList m_Web;

		public frmMLViewUser()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			GetRecords();
		}

		private void mnuNewUser_Activated(object sender, EventArgs e)
		{
			Navigation.PushAsync(new frmMLCreateUser());
		}

		private void lstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null) return;

			// Clearing the selection keeps a tapped row from staying highlighted.
			lstRecord.SelectedItem = null;
		}

		private void lstRecord_Refreshing(object sender, EventArgs e)
		{
			GetRecords();
		}

		private void GetRecords()
		{
			m_Web = new SSWebServiceMLGetUserList();
			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.OnStarted += Web_OnStarted;
			m_Web.Start();
		}

		private void Web_OnStarted()
		{
			ProgressDialog.ShowDialog(LanguageController.Loading);
		}

		private void Web_OnCompleted()
		{
			// Stops the pull-to-refresh spinner on both the success and the failure path.
			lstRecord.IsRefreshing = false;
			if (!m_Web.Successful)
			{
				ProgressDialog.Hide();
				DisplayAlert("User List", m_Web.Status, LanguageController.OK);
				return;
			}

			lstRecord.ItemsSource = m_Web.Records;
			ProgressDialog.Hide();
		}
	}
}
