/*
 * Lists the bill payment history in batches fetched from a web service by a cutoff time, and lets
 * the user open, print or cancel bills. GetRecords sends the cutoff in m_DtLast. When the request
 * completes, AddItem appends the results and moves the cutoff to the time of the last record
 * received, or to DateTime.MinValue when nothing came back, which ends paging. A successful cancel
 * empties the list and loads it again from the start.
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
        /// Cutoff for the next history request. It is DateTime.MaxValue when starting over, the
        /// last loaded record's time while paging, and DateTime.MinValue after an empty batch.
        /// </summary>
        private DateTime m_DtLast = DateTime.MaxValue;

        protected override string SearchText
        {
            get
            {
                // A null search box is treated as empty, and spaces at either end are dropped.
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

            // Header rows returned earlier, and of the remaining rows only those flagged IsItem
            // open the detail page.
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

                // Context actions are removed from header rows, so only other rows offer the menu
                // items.
                if (((SSObjectOfList)vw.BindingContext).IsHeader)
                {
                    vw.ContextActions.Clear();
                }
            }
            catch { }
        }

        protected override void LastRecordRetrived(object obj)
        {
            // Fetches more only when this record's time is at or before the cutoff. For example,
            // if the last batch ended at 09:30, a record at 09:30 triggers a request starting from
            // 09:30. Once the cutoff is DateTime.MinValue, no record triggers one.
            if (Convert.ToDateTime(((SSBillPaymentHistory)obj).Time) <= m_DtLast)
                GetRecords();

        }

        private async void Print_Clicked(object sender, EventArgs e)
        {
            string StrGUID = ((MenuItem)sender).CommandParameter.ToString();
            // A blank bill id stops the action before any prompt.
            if (StrGUID.Trim().Length <= 0)
                return;

            if (await DisplayAlert("Print Bill", "Are you sure you want to print this bill?", LanguageController.OK, LanguageController.Cancel) == false)
                return;

            // Looks among the rows the list holds, whichever page loaded them.
            SSBillPaymentHistory oItem = Items.OfType<SSBillPaymentHistory>().FirstOrDefault(x => x.GUID == StrGUID);

            try
            {
                // Errors from rendering or printing are shown in an alert rather than thrown.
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

            // The cancel request runs only after the user confirms, and its result is handled in
            // Cancel_OnCompleted.
            CancelBill(StrGUID);
        }

        protected override void GetRecords()
        {
            // With no rows loaded, the cutoff is reset to DateTime.MaxValue so the request starts
            // over.
            if (Items.Count <= 0)
            {
                m_DtLast = DateTime.MaxValue;
            }

            GetHistory(m_DtLast);
        }

        private void GetHistory(DateTime DtLast)
        {
            // A DateTime.MinValue cutoff means nothing is left to load, so no request is sent.
            if (m_DtLast == DateTime.MinValue)
                return;

            // A new service object is made for each request, and m_Web keeps the latest one for
            // Web_OnCompleted to read.
            m_Web = new SSWebServiceBillPaymentHistory(DtLast);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            // The loading indicators stay on until Web_OnCompleted clears them.
            loading.IsRunning = true;
            loading.IsVisible = true;
            IsLoading = true;
        }

        /// <summary>
        /// The spinner, refresh indicator and progress dialog are hidden on failure too.
        /// </summary>
        private void Web_OnCompleted()
        {
            // A failed request shows the service's status and adds nothing to the list.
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
            // Each cancel creates its own request object, which Cancel_OnCompleted checks through
            // m_Cancel.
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
            // The wait dialog is hidden before the result is shown.
            ProgressDialog.Hide();

            if (!m_Cancel.Successful)
            {
                DisplayAlert("Cancel Bill", m_Cancel.Status, LanguageController.OK);
                return;
            }

            DisplayAlert("Cancel Bill", "Bill Cancelled!", LanguageController.OK);

            // Clearing the list before GetRecords makes the cutoff reset to DateTime.MaxValue, so
            // the list reloads from the beginning.
            Items.ClearAll();
            GetRecords();
        }

        private void AddItem()
        {
            List<SSBillPaymentHistory> lst = m_Web.Records;

            for (int i = 0; i < lst.Count; i++)
            {
                SSBillPaymentHistory oItem = lst[i];

                // The cutoff is overwritten for each record, so it ends at the last record's time.
                m_DtLast = Convert.ToDateTime(oItem.Time);
                Items.AddRecord(oItem);
            }

            // No records in this batch sets the cutoff to DateTime.MinValue, so later calls stop
            // requesting.
            if (lst.Count <= 0)
                m_DtLast = DateTime.MinValue;

            FilterListing();

            // The alert shows only when the list is still empty after adding this batch.
            if (Items.Count <= 0)
            {
                DisplayAlert(Title, "No record found", LanguageController.OK);
            }
        }
    }
}
