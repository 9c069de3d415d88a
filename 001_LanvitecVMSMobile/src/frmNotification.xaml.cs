/*
 * Loads notifications from a web service when the page first appears or on pull-to-refresh, then
 * lists only those whose message contains the trimmed search text, ignoring case. Each load
 * creates a new service object, whose completion handler either rebuilds the list or shows its
 * status in an alert, and hides the progress dialog in both cases.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmNotification : SSContentPage
	{
		SSWebServiceNotificationList m_Web;

		public ListOfNotification Items = new ListOfNotification();

		public frmNotification()
		{
			InitializeComponent();

			Init();
		}

		private void Init()
		{
			lstRecord.Refreshing += RecordList_Refreshing;
		}

		protected override void InitAndroid()
		{
			searchbox.HeightRequest = 40;
		}

		protected override void OnAppearingOnce()
		{
			base.OnAppearingOnce();
			GetRecords();
		}

		private void Search_Pressed(object sender, EventArgs e)
		{
			FilterListing();
		}

		private void Search_TextChanged(object sender, EventArgs e)
		{
			// Typing refilters only once the box is emptied, which brings back the full list;
			// non-empty text waits for the search button.
			if (searchbox.Text != null && searchbox.Text.Length > 0) return;
			FilterListing();
		}

		private void RecordList_Refreshing(object sender, EventArgs e)
		{
			GetRecords();
		}

		private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
			{
				return;
			}

			//Prevent showing of black selected color
			((ListView)sender).SelectedItem = null;
		}

		void GetRecords()
		{
			m_Web = new SSWebServiceNotificationList();
			m_Web.OnStarted += Web_OnStarted;
			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.Start();
		}

		void Web_OnStarted()
		{
			ProgressDialog.ShowDialog("Loading..");
		}

		void Web_OnCompleted()
		{
			// Detached first, so a failed load leaves the list empty.
			lstRecord.ItemsSource = null;

			if (!m_Web.Successful)
			{
				DisplayAlert("Notification", m_Web.Status, LanguageController.OK);

				lstRecord.IsRefreshing = false;
			}
			else
			{
				FilterListing();

				lstRecord.IsRefreshing = false;
			}

			ProgressDialog.Hide();
		}

		private void FilterListing()
		{
			lstRecord.ItemsSource = null;
			// Items is reused, so it is cleared before refilling; an empty search keeps every
			// record, and "abc" matches a message like "xABCy".
			Items.Clear();

			var srchData = searchbox.Text;

			if (srchData == null)
			{
				srchData = "";
			}

			srchData = srchData.Trim();

			foreach (var group in m_Web.Records)
			{
				if (srchData.Length == 0 || group.Message.IndexOf(srchData, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					Items.Add(group);
				}
			}

			lstRecord.ItemsSource = Items;
		}
	}
}
