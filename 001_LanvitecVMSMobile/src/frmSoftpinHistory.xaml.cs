/*
 * Shows softpin order history as a list loaded a page at a time, each page requested from
 * SSWebServiceSoftpinHistory with m_DtLast, the OrderDate of the last row loaded. AddItem advances
 * m_DtLast after each page, and an empty page sets it to DateTime.MinValue so GetHistory stops
 * requesting until Items is empty again. Tapping a row opens its detail modally, and the print
 * menu item prints the row whose Pin matches its CommandParameter.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmSoftpinHistory : SSContentPageListing
	{
		protected override string SearchText { get { return (searchbox.Text ?? "").Trim(); } }
		private SSWebServiceSoftpinHistory m_history;
		/// <summary>
		/// MaxValue starts from the first page; MinValue marks that no rows remain.
		/// </summary>
		private DateTime m_DtLast = DateTime.MaxValue;

		public frmSoftpinHistory()
		{
			InitializeComponent();
			LstRecord.Refreshing += LstRecord_Refreshing;
			LstRecord.ItemsSource = Items;
		}

		protected override void OnAppeared()
		{
			base.OnAppeared();
			ProgressDialog.ShowDialog(LanguageController.Loading);
			GetRecords();
		}

		private void LstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;

			// Header rows are filtered out before the cast to SSSoftpin, which they may not be.
			if (((SSObjectOfList)e.Item).IsHeader)
				return;

			SSSoftpin item = (SSSoftpin)e.Item;

			if (item.IsItem)
			{
				frmSoftpinDetail dtl = new frmSoftpinDetail(item);
				Navigation.PushModalAsync(dtl);
			}

			((ListView)sender).SelectedItem = null;
		}

		async void Print_Clicked(object sender, EventArgs e)
		{
			if (!await DisplayAlert(
					"Print Softpin",
					"Are you sure you want to print this softpin?",
					LanguageController.OK,
					LanguageController.Cancel))
			{
				return;
			}
			MenuItem menu = (MenuItem)sender;
			string StrPin = menu.CommandParameter.ToString();
			// Matches by Pin among the rows the list holds, whichever page loaded them.
			SSSoftpin item = Items.OfType<SSSoftpin>().FirstOrDefault(x => x.Pin == StrPin);
			try
			{
				VMSReceiptSoftpin receipt = new VMSReceiptSoftpin(item);
				receipt.Render();
                receipt.Print();
			}
			catch (Exception ex)
			{
				await DisplayAlert("Print Softpin", ex.Message, LanguageController.OK);
			}
		}

		protected override void LastRecordRetrived(object obj)
		{
			// A page is requested only when the row reached has an OrderDate at or before
			// m_DtLast. With rows at 10:00 and 09:00 loaded in that order, m_DtLast is 09:00, so
			// reaching the 09:00 row triggers a request.
			if (((SSSoftpin)obj).OrderDate <= m_DtLast)
				GetRecords();
		}

		protected override void GetRecords()
		{
			// reset date to max only when Items list is empty
			if (Items.Count <= 0)
				m_DtLast = DateTime.MaxValue;

			GetHistory(m_DtLast);
		}

		private void GetHistory(DateTime DtLast)
		{
			// This checks the field, not the parameter, so a caller's date cannot bypass the
			// end-of-data stop.
			if (m_DtLast == DateTime.MinValue)
				return;

			m_history = new SSWebServiceSoftpinHistory(DtLast);
			m_history.OnStarted += history_OnStarted;
			m_history.OnCompleted += History_OnCompleted;
			m_history.Start();
		}

		private void history_OnStarted()
		{
			loading.IsRunning = true;
			loading.IsVisible = true;
			IsLoading = true;
		}

		private void History_OnCompleted()
		{
			// The loading indicator, refresh animation and progress dialog are hidden on failure too.
			if (!m_history.Successful)
				DisplayAlert(Title, m_history.Status, LanguageController.OK);
			else
				AddItem();

			// hide indicator and stop refreshing animation
			LstRecord.IsRefreshing = false;
			loading.IsRunning = false;
			loading.IsVisible = false;
			IsLoading = false;
			ProgressDialog.Hide();
		}

		private void AddItem()
		{
			var items = m_history.SoftpinHistory;
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				// After the loop, m_DtLast holds the last row's OrderDate, which keys the next
				// request.
				m_DtLast = item.OrderDate;

				Items.AddRecord(item);
			}

			if (items.Count <= 0)
				m_DtLast = DateTime.MinValue;

			FilterListing();
		}
	}
}
