/*
 * Shows customer visit records for the date range picked in two date pickers. A button press or
 * pull-to-refresh builds a new web request from those dates; its start handler shows a loading
 * dialog, and its completion handler shows the status message on failure or fills the list from
 * the returned records.
 */
using System;
using System.Runtime.CompilerServices;
using Lanvitec.Mobile.MyLokasi;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmMLCustomerVisitRecord : SSContentPage
	{
		/// <summary>
		/// Replaced on each GetRecord call; the completion handler reads Successful, Status and
		/// Records from the latest one.
		/// </summary>
		SSWebServiceMLGetCustomerVisitRecord m_Web;

		public frmMLCustomerVisitRecord()
		{
			InitializeComponent();
		}

		private void ReportButton_Clicked(object sender, EventArgs e)
        {
			GetRecord();
        }

		private void lstRecord_Refreshing(object sender, EventArgs e)
		{
			GetRecord();
		}

		private void lstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;

			((ListView)sender).SelectedItem = null;
		}

		public void GetRecord()
		{
			DateTime validFrom = dpStart.Date;
			DateTime validTo = dpEnd.Date;


			// Go get latest record
			m_Web = new SSWebServiceMLGetCustomerVisitRecord(validFrom, validTo);

			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.OnStarted += Web_OnStarted;

			m_Web.Start();

		}
		private void Web_OnStarted()
		{
			ProgressDialog.ShowDialog("Loading..");
		}
		private void Web_OnCompleted()
		{
			// Stops the refresh spinner whichever trigger started the request, including on
			// failure.
			lstRecord.IsRefreshing = false;
			try
			{
				if (m_Web.Successful == false)
				{
					DisplayAlert("Visit Records", m_Web.Status, LanguageController.OK);
					return;
				}
				PopulateRecordWithHeading();
			}
			catch
			{

			}
			finally
			{
				// Runs after the early return on failure too, so the loading dialog is always
				// hidden.
				ProgressDialog.Hide();
			}

		}
		void PopulateRecordWithHeading()
		{


			ListOfVisitRecordList groupedServices = new ListOfVisitRecordList();

			// Each load builds a new collection, so earlier results are replaced rather than
			// appended.
			foreach (SSObjectVisitRecord r in m_Web.Records)
			{
				groupedServices.Add(r);
			}
			lstRecord.ItemsSource = groupedServices;

		}
	}
}
