/*
 * Loads transactions page by page into a listing and fetches the next page as the user scrolls.
 * The cursor is the pair m_DtLast and m_IntOffset. Each request passes it to
 * SSWebServiceTransactionList, and AddItem moves it to the last record received. When the item
 * reported as last has the cursor's time, LastRecordRetrived asks for the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTransactionList : SSContentPageListing
    {
        private SSWebServiceTransactionList m_Web = null;
        protected override string SearchText => (searchbox.Text ?? "").Trim();
        /// <summary>
        /// MaxValue marks the start of the listing. AddItem sets MinValue after an empty page,
        /// which ends paging.
        /// </summary>
        private DateTime m_DtLast = DateTime.MaxValue;
        private int m_IntOffset = int.MaxValue;

        public frmTransactionList()
        {
            InitializeComponent();

            LstRecord.Refreshing += LstRecord_Refreshing;
            LstRecord.ItemsSource = Items;
        }

        protected override void InitAndroid()
        {
            searchbox.HeightRequest = 40;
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

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Only the time is compared, so any shown record whose time equals the cursor also
        /// triggers a fetch.
        /// </summary>
        protected override void LastRecordRetrived(object obj)
        {
            DateTime dt = ((SSTransaction)obj).Time;
            if (dt == m_DtLast)
                GetRecords();
        }

        protected override void GetRecords()
        {
            // An empty list resets the cursor, so loading starts again from the first page.
            if (Items.Count <= 0)
            {
                m_IntOffset = int.MaxValue;
                m_DtLast = DateTime.MaxValue;
            }

            GetRecords(m_DtLast, m_IntOffset);
        }

        private void GetRecords(DateTime DtLast, int IntOffset)
        {
            // Paging stops once an empty page has set MinValue, until an empty Items resets the
            // cursor.
            if (m_DtLast == DateTime.MinValue)
                return;

            // Each request replaces m_Web, and Web_OnCompleted reads the results from it.
            m_Web = new SSWebServiceTransactionList(DtLast, IntOffset);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;
            IsLoading = true;
            ProgressDialog.Hide();
        }

        private void Web_OnCompleted()
        {
            if (!m_Web.Successful)
                DisplayAlert("Transaction", m_Web.Status, LanguageController.OK);
            else
                AddItem();

            // The indicators are cleared whether the request failed or succeeded.
            LstRecord.IsRefreshing = false;
            loading.IsRunning = false;
            loading.IsVisible = false;
            IsLoading = false;
        }

        private void AddItem()
        {
            List<SSTransaction> Records = m_Web.Records;
            int p;
            for (p = 0; p < Records.Count; p++)
            {
                SSTransaction inf = Records[p];
                // After the loop, the cursor holds the last record's time and offset for the next
                // request.
                m_DtLast = inf.Time;
                m_IntOffset = inf.Offset;
                Items.AddRecord(inf);
            }

            if (Records.Count <= 0)
                m_DtLast = DateTime.MinValue;

            FilterListing();
        }
    }
}
