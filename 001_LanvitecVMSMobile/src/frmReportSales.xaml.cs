/*
 * Fetches a sales report for a chosen date range and report type, and lists its records filtered
 * by name. Go_Clicked checks the range and calls GetReport, which starts a web service whose
 * started and completed events show and hide a progress dialog. On success, FilterListing rebuilds
 * the list from m_Web.Records using the search box text. Tapping a row opens a detail page
 * modally. m_Web holds the latest request and is shared by the completion handler and the filter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmReportSales : SSContentPage
    {
        /// <summary>
        /// The constructor overwrites this default. The value picks the title suffix and is stamped
        /// onto every listed record.
        /// </summary>
        private ReportType m_ReportType = ReportType.Flexi;
        /// <summary>
        /// Null until the first accepted Go, which FilterListing treats as nothing to show.
        /// </summary>
        private SSWebServiceSalesReport m_Web;
        
        public frmReportSales(ReportType reportType)
        {
            // Must be set before Init, because InitTitle reads it.
            m_ReportType = reportType;
            InitializeComponent();
            Init();
        }
        
        private void Go_Clicked(System.Object sender, EventArgs e)
        {
            // 30 days max
            if(dpEnd.Date.Subtract(dpStart.Date) > new TimeSpan(30, 0, 0, 0))
            {
                DisplayAlert(LanguageController.SalesReport, "Maximum 30 days", LanguageController.OK);
                return; // ! cancel
            }
            
            GetReport();
        }
        
        private void Search_Pressed(System.Object sender, EventArgs e)
        {
            FilterListing();
        }
        
        private void Search_TextChanged(System.Object sender, TextChangedEventArgs e)
        {
            // Typing refilters only once the box is emptied, restoring the full list. Non-empty
            // text waits for the search key.
            if(searchbox.Text == null || searchbox.Text.Length <= 0)
            {
                FilterListing();
            }
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if(e.Item == null)
            {
                return;
            }
            
            SSSalesReport item = (SSSalesReport)e.Item;
            
            // push new page
            Navigation.PushModalAsync(new frmReportSalesDetail(item), true);
            
            ((ListView)sender).SelectedItem = null;
        }

        void Init()
        {
            InitTitle();
            
            dpStart.Date = DateTime.Today;
            dpEnd.Date = DateTime.Today;
            dpStart.Format = SSFormat.FORMAT_DATE;
            dpEnd.Format = SSFormat.FORMAT_DATE;
        }
        
        void InitTitle()
        {
            string text = LanguageController.SalesReport;
            if (m_ReportType == ReportType.Flexi)
            {
                text = text + " (" + LanguageController.Flexi + ")";
            }
            if (m_ReportType == ReportType.Softpin)
            {
                text = text + " (" + LanguageController.Softpin + ")";
            }
            if (m_ReportType == ReportType.Bill)
            {
                text = text + " (" + LanguageController.BillPayment + ")";
            }
            Title = text;
        }
        
        protected override void InitAndroid()
        {
            searchbox.HeightRequest = 40;
        }

        void GetReport()
        {
            // The end is sent as midnight after the picked end date, so the same start and end day
            // sends a one-day span. Each Go creates and subscribes a fresh service object.
            m_Web = new SSWebServiceSalesReport(dpStart.Date, dpEnd.Date.AddDays(1), m_ReportType);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }
        
        void Web_OnStarted()
        {
            // show progress dialog
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }
        
        void Web_OnCompleted()
        {
            // hide progress dialog
            ProgressDialog.Hide();
            
            // On failure the service's Status text is shown and the list keeps whatever it showed
            // before.
            if(!m_Web.Successful)
            {
                DisplayAlert(LanguageController.SalesReport, m_Web.Status, LanguageController.OK);
                return; // ! cancel
            }
            
            // listing
            FilterListing();
            lstRecord.IsRefreshing = false;
        }

        void FilterListing()
        {
            // listing
            lstRecord.ItemsSource = null;
            
            if(m_Web == null)
            {
                return; // no report loaded yet
            }
            
            string keyword = searchbox.Text;
            if(keyword == null)
            {
                keyword = "";
            }
            keyword = keyword.Trim();

            // listing
            var listSource = m_Web.Records;
            
            ListOfSalesReport list = new ListOfSalesReport();
            
            for(int i=0; i<listSource.Count; i++)
            {
                SSSalesReport item = listSource[i];
                // pass in report type
                item.ReportType = m_ReportType;
                
                {
                    // search by name
                    if(keyword.Length <= 0 || item.Name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // add to list
                        list.Add(item);
                    }
                }
            }
            
            // listing
            lstRecord.ItemsSource = list;
        }
    }


}
