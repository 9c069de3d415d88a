/*
 * Shows the bill payment history in a list, loading it from a web service in batches keyed on a
 * cutoff time, and lets the user open, print or cancel a bill. GetRecords starts a request using
 * the cutoff held in m_DtLast. When the request completes, AddItem appends the batch and moves the
 * cutoff to the time of the batch's last record, or to DateTime.MinValue when the batch is empty,
 * which stops any more requests. LastRecordRetrived can ask for the next batch, and a successful
 * cancel clears the list and reloads it from the start.
 */
using Lanvitec.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBillPaymentHistory : SSContentPageListing
    {
        /// <summary>
        /// Holds the latest history request, whose results AddItem appends to the list.
        /// </summary>
        private SSWebServiceBillPaymentHistory m_Web;
        private SSWebServiceBillPaymentCancel m_Cancel;
        /// <summary>
        /// Cutoff time sent with the next history request. It is DateTime.MaxValue for a fresh
        /// load, the last loaded record's time while paging, and DateTime.MinValue once a request
        /// returns nothing.
        /// </summary>
        private DateTime m_DtLast = DateTime.MaxValue;

        protected override string SearchText
        {
            get
            {
                // A null search box counts as an empty string, and surrounding spaces are ignored.
                return (searchbox.Text ?? "").Trim();
            }
        }
        public frmBillPaymentHistory()
		{
			InitializeComponent ();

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

            if (((SSObjectOfList)e.Item).IsHeader)
                return;

            SSBillPaymentHistory oItem = (SSBillPaymentHistory)e.Item;

            // Only rows flagged IsItem open the detail page, since header rows were already turned
            // away above.
            if (oItem.IsItem)
            {
                frmBillPaymentDetail page = new frmBillPaymentDetail(oItem);
                Navigation.PushModalAsync(page);
            }

            ((ListView)sender).SelectedItem = null;
        }

        private void ViewCell_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                ViewCell vw = (ViewCell)sender;

                // Header rows lose their context actions, so the menu items appear only on other
                // rows.
                if (((SSObjectOfList)vw.BindingContext).IsHeader)
                {
                    vw.ContextActions.Clear();
                }
            }
            catch { }
        }

        protected override void LastRecordRetrived(object obj)
        {
            // Asks for more only if this record's time is not later than the cutoff. For example,
            // after a batch ending at 10:00 the cutoff is 10:00, so the 10:00 record passes and
            // the next request starts from 10:00. Once the cutoff is DateTime.MinValue, no real
            // record time passes.
            if (Convert.ToDateTime(((SSBillPaymentHistory)obj).Time) <= m_DtLast)
                GetRecords();
        }

        private async void Print_Clicked(object sender, EventArgs e)
        {
            string StrGUID = ((MenuItem)sender).CommandParameter.ToString();
            // A blank bill id ends the action before the user is asked anything.
            if (StrGUID.Trim().Length <= 0)
                return;

            if (await DisplayAlert("Print Bill", "Are you sure you want to print this bill?", LanguageController.OK, LanguageController.Cancel) == false)
                return;

            // Looks among the rows the list holds, whichever page loaded them.
            SSBillPaymentHistory oItem = Items.OfType<SSBillPaymentHistory>().FirstOrDefault(x => x.GUID == StrGUID);

            try
            {
                // A failure while rendering or printing is shown to the user instead of being
                // thrown.
                VMSReceiptBill bill = new VMSReceiptBill(oItem);
                bill.Render();
                bill.Print();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Print Bill", ex.Message, LanguageController.OK);
            }
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            string StrGUID = ((MenuItem)sender).CommandParameter.ToString();
            if (StrGUID.Trim().Length <= 0)
                return;

            if (await DisplayAlert("Cancel Bill", "Are you sure you want to cancel this bill?", LanguageController.OK, LanguageController.Cancel) == false)
                return;

            // The cancel request is sent only after the user confirms, and Cancel_OnCompleted
            // reports the outcome.
            CancelBill(StrGUID);
        }

        protected override void GetRecords()
        {
            // An empty list means a fresh load, so the cutoff goes back to DateTime.MaxValue
            // before the request.
            if (Items.Count <= 0)
            {
                m_DtLast = DateTime.MaxValue;
            }

            GetHistory(m_DtLast);
        }

        private void GetHistory(DateTime DtLast)
        {
            // A cutoff of DateTime.MinValue marks the history as exhausted, so no request is made.
            if (m_DtLast == DateTime.MinValue)
                return;

            // Each request gets a new service object, so m_Web refers to the latest one when
            // Web_OnCompleted reads its results.
            m_Web = new SSWebServiceBillPaymentHistory(DtLast);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            // The spinner and IsLoading stay on until Web_OnCompleted turns them off.
            loading.IsRunning = true;
            loading.IsVisible = true;
            IsLoading = true;
        }

        /// <summary>
        /// The spinner, refresh indicator and progress dialog are hidden on failure too.
        /// </summary>
        private void Web_OnCompleted()
        {
            // On failure the service's status text is shown and the list is left unchanged.
            if (!m_Web.Successful)
                DisplayAlert(Title, m_Web.Status, LanguageController.OK);
            else
                AddItem();

            LstRecord.IsRefreshing = false;
            loading.IsRunning = false;
            loading.IsVisible = false;
            IsLoading = false;
            ProgressDialog.Hide();
        }

        private void CancelBill(string StrID)
        {
            // A new cancel request is made for each bill, and Cancel_OnCompleted reads its result
            // from m_Cancel.
            m_Cancel = new SSWebServiceBillPaymentCancel(StrID);
            m_Cancel.OnStarted += Cancel_OnStarted;
            m_Cancel.OnCompleted += Cancel_OnCompleted;
            m_Cancel.Start();
        }

        private void Cancel_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.PleaseWait);
        }

        private void Cancel_OnCompleted()
        {
            // The wait dialog is closed before either outcome is reported.
            ProgressDialog.Hide();

            if (!m_Cancel.Successful)
            {
                DisplayAlert("Cancel Bill", m_Cancel.Status, LanguageController.OK);
                return;
            }

            DisplayAlert("Cancel Bill", "Bill Cancelled!", LanguageController.OK);

            // The list must be cleared first so that GetRecords resets the cutoff to
            // DateTime.MaxValue and the reload starts from the beginning.
            Items.ClearAll();
            GetRecords();
        }

        private void AddItem()
        {
            List<SSBillPaymentHistory> lst = m_Web.Records;

            for (int i = 0; i < lst.Count; i++)
            {
                SSBillPaymentHistory oItem = lst[i];

                // The cutoff follows the records in order, so after the loop it holds the last
                // record's time.
                m_DtLast = Convert.ToDateTime(oItem.Time);
                Items.AddRecord(oItem);
            }

            // An empty batch sets the cutoff to DateTime.MinValue, which stops further paging.
            if (lst.Count <= 0)
                m_DtLast = DateTime.MinValue;

            FilterListing();

            // The alert appears only when the list is still empty after this batch.
            if (Items.Count <= 0)
            {
                DisplayAlert(Title, "No record found", LanguageController.OK);
            }
        }
    }
}
