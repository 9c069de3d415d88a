/*
 * Shows one operator type's top-up history and pages backwards in time through a web service.
 * GetRecords passes the date cursor m_DtLast to GetHistory, which starts a new
 * SSWebServiceTopupHistory. Web_OnCompleted either shows that service's error or hands its records
 * to AddItem, which moves the cursor and refilters the list. When the listing reports that the
 * record matching the cursor has been retrieved, the next page is requested. OnAppeared shows a
 * progress dialog that Web_OnCompleted hides.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTopupHistory : SSContentPageListing
    {
        private SSWebServiceTopupHistory m_Web;
        private OperatorType m_OperatorType = OperatorType.Unknown;
        /// <summary>
        /// Paging cursor: DateTime.MaxValue means start from the newest records, and
        /// DateTime.MinValue means an empty page came back, so nothing more is fetched.
        /// </summary>
        private DateTime m_DtLast = DateTime.MaxValue;

        protected override string SearchText => (searchbox.Text ?? "").Trim();

        public frmTopupHistory(OperatorType operatorType)
		{
			InitializeComponent ();

            this.m_OperatorType = operatorType;

            LstRecord.Refreshing += LstRecord_Refreshing;
            LstRecord.ItemsSource = Items;
            ChangeTitle();
        }

        protected override void OnAppeared()
        {
            base.OnAppeared();

            ProgressDialog.ShowDialog(LanguageController.Loading);
            
            GetRecords();
        }

        void ChangeTitle()
        {
            if (this.m_OperatorType == OperatorType.International)
                this.Title = LanguageController.TopupHistoryInternational;
            if (this.m_OperatorType == OperatorType.Flexi)
                this.Title = LanguageController.TopupHistoryFlexi;
        }

		protected override void InitAndroid()
		{
			searchbox.HeightRequest = 40;
		}

		protected override void GetRecords()
		{
			// An empty list restarts paging from the top instead of resuming from the previous
			// cursor.
			if (Items.Count <= 0) this.m_DtLast = DateTime.MaxValue;

			GetHistory(this.m_DtLast);
		}

		protected override void LastRecordRetrived(Object obj)
		{
			// Only the record whose time equals the cursor, the last one loaded, triggers the next
			// page.
			if (Convert.ToDateTime(((SSTopupHistory) obj).Time) == this.m_DtLast) this.GetRecords();
		}

        void LstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if(e.Item == null)return;
            if (((SSObjectOfList)e.Item).IsHeader)return;

            var obj = (SSTopupHistory)e.Item;
            if (obj.IsItem)
            {
                var frm = new frmFlexiDetail(obj);

                Navigation.PushModalAsync(frm);
            }

            ((ListView)sender).SelectedItem = null;
        }

        void GetHistory(DateTime DtLast)
		{
			// Checks the field rather than the parameter, stopping once AddItem has marked the end
			// with MinValue.
			if (this.m_DtLast == DateTime.MinValue) return;

            this.m_Web = new SSWebServiceTopupHistory(this.m_OperatorType, DtLast);
            this.m_Web.OnStarted += Web_OnStarted;
            this.m_Web.OnCompleted += Web_OnCompleted;
			this.m_Web.Start();            
        }
        void Web_OnStarted()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;

            IsLoading = true;
        }

        void Web_OnCompleted()
        {
            // The spinner, refresh indicator and progress dialog are hidden on failure too.
            if (!this.m_Web.Successful)
                DisplayAlert(Title, this.m_Web.Status, LanguageController.OK);
            else
                AddItem();

            LstRecord.IsRefreshing = false;

            loading.IsRunning = false;
            loading.IsVisible = false;

            IsLoading = false;

            ProgressDialog.Hide();
        }

        void AddItem()
        {
            var records = this.m_Web.Records;
            foreach (var obj in records)
            {
                // After the loop the cursor holds the final record's time, so a page ending at
                // 10:05 makes 10:05 the start of the next request.
                m_DtLast = Convert.ToDateTime(obj.Time);
                Items.AddRecord(obj);
            }

            if (records.Count <= 0) m_DtLast = DateTime.MinValue;

			FilterListing();
		}
	}
}
