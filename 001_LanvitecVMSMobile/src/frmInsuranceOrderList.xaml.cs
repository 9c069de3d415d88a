/*
 * Shows a paged list of insurance order history. OnAppearing empties the list and starts a fetch,
 * which asks the web service for records using the timestamp in m_DtLast, appends them and moves
 * m_DtLast to the last record's DateTime. When the base listing reports its last record,
 * LastRecordRetrived fetches the next page if that record ends the current page.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceOrderList : SSContentPageListing
    {
        private SSWebServiceInsuranceGetAllRequestOrder m_Web;

        #region Component

        #endregion
        #region Properties

        protected override string SearchText
        {
            get { return (searchbox.Text ?? "").Trim(); }
        }

        #endregion
        #region Variable

        /// <summary>
        /// Paging cursor: MaxValue starts from the beginning of the history, and MinValue makes
        /// GetHistory stop fetching.
        /// </summary>
        private System.DateTime m_DtLast = System.DateTime.MaxValue;

        #endregion
        #region Contructor

        public frmInsuranceOrderList()
        {
            InitializeComponent();

            LstRecord.Refreshing += LstRecord_Refreshing;
            LstRecord.ItemsSource = Items;

            return;
        }

        #endregion
        #region Override Method

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Items.ClearAll();
            ProgressDialog.ShowDialog(LanguageController.Loading);
            GetRecords();

            return;
        }

        #endregion
        #region Event

        private void LstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            // Header rows are skipped before the cast to SSInsuranceOrderHistory.
            if (((SSObjectOfList)e.Item).IsHeader) return;

            SSInsuranceOrderHistory SelectedItem = (SSInsuranceOrderHistory)e.Item;
            if (SelectedItem.IsItem)
            {
                frmInsuranceOrderDetail frm = new frmInsuranceOrderDetail(SelectedItem);
                Navigation.PushModalAsync(frm);
            }

            ((ListView)sender).SelectedItem = null;

            return;
        }

        protected override void GetRecords()
        {
            // An empty list, as after OnAppearing, restarts paging from the beginning.
            if (Items.Count <= 0) m_DtLast = System.DateTime.MaxValue;
            GetHistory(m_DtLast);

            return;
        }

        protected override void LastRecordRetrived(object obj)
        {
            // Only the record whose DateTime equals the cursor triggers a fetch: if the last page
            // ended at 10:00, reaching that 10:00 item loads the following page.
            if (((SSInsuranceOrderHistory)obj).DateTime == m_DtLast)
            {
                GetRecords();
            }

            return;
        }

        void GetHistory(System.DateTime DtLast)
        {
            if (m_DtLast == System.DateTime.MinValue) return;

            // The request is built from the field m_DtLast, and it replaces m_Web, so
            // Web_OnCompleted reads the latest request.
            m_Web = new SSWebServiceInsuranceGetAllRequestOrder(m_DtLast);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();

            return;
        }

        void Web_OnStarted()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;
            IsLoading = true;
        }

        void Web_OnCompleted()
        {
            if (m_Web.Successful == false)
            {
                DisplayAlert(Title, m_Web.Status, LanguageController.OK);
            }
            else if (m_Web.Records.Count <= 0)
            {
                DisplayAlert(Title, "No more record", LanguageController.OK);
            }
            else
            {
                AddItem();
            }

            // Runs after every outcome, so the spinner, pull-to-refresh indicator and IsLoading
            // are reset even on failure.
            ProgressDialog.Hide();
            LstRecord.IsRefreshing = false;
            loading.IsRunning = false;
            loading.IsVisible = false;
            IsLoading = false;

            return;
        }

        private void AddItem()
        {
            List<SSInsuranceOrderHistory> records = m_Web.Records;
            for (int i = 0; i < records.Count; ++i)
            {
                SSInsuranceOrderHistory order = records[i];
                // This is overwritten on each pass, so after the loop the cursor holds the final
                // record's DateTime.
                m_DtLast = order.DateTime;
                Items.AddRecord(order);
            }

            if (records.Count <= 0) m_DtLast = System.DateTime.MinValue;

            // Reapplies the listing filter once the new records are in Items.
            FilterListing();

            return;
        }

        #endregion
    }
}
