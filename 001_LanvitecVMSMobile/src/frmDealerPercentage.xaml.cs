/*
 * Shows dealer percentage records fetched from a web service each time the page appears or the
 * list is pulled to refresh, with a progress dialog during the load. GetRecords puts a new service
 * object in m_Web. When it completes, Web_OnCompleted either shows the service status in an alert
 * or calls FilterListing. FilterListing rebuilds Items from m_Web.Records using the search text,
 * so searching reuses the last fetch without calling the service again.
 */
using System;
using System.Json;
using Lanvitec.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDealerPercentage : SSContentPage
    {
        /// <summary>
        /// Replaced on every fetch; FilterListing reads Records from whichever instance was created
        /// last.
        /// </summary>
        private SSWebServiceDealerPercentage m_Web;

        /// <summary>
        /// The same collection is cleared and refilled on each filter rather than recreated.
        /// </summary>
        public ListOfDealerPercentage Items = new ListOfDealerPercentage();

        public frmDealerPercentage()
        {
            InitializeComponent(); 
            Init(); 
        }

        private void Init()
        {
            if (SSSetting.ThisDevice == DeviceType.Android)
            {
                searchbox.HeightRequest = 40; 
            }

            lstRecord.Refreshing += new EventHandler(RecordList_Refreshing);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GetRecords();
        }

        private void Search_Pressed(object sender, EventArgs e)
        {
            FilterListing();
        }

        private void Search_TextChanged(object sender, EventArgs e)
        {
            string str = searchbox.Text;
            // While typing, only an emptied box refilters, which restores the full list; other
            // text waits for Search_Pressed.
            if (str == null || str.Length <= 0)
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
            ((ListView)sender).SelectedItem = null;
        }

        private void GetRecords()
        {
            m_Web = new SSWebServiceDealerPercentage();
            m_Web.OnStarted += new SSWebServiceModule.Started(Web_OnStarted);
            m_Web.OnCompleted += new SSWebServiceModule.Complete(Web_OnCompleted);
            m_Web.Start(); 
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();

            // Cleared before the success check, so a failed load leaves the list empty.
            lstRecord.ItemsSource = null;
            if (!m_Web.Successful)
            {
                // The pull-to-refresh spinner must be stopped on the failure path too, since it
                // returns early.
                lstRecord.IsRefreshing = false;
                DisplayAlert(Title, m_Web.Status, LanguageController.OK);
                return;
            }

            FilterListing();

            lstRecord.IsRefreshing = false;
        }

        private void FilterListing()
        {
            // Unbinds the list before Items is cleared and refilled, then rebinds at the end.
            lstRecord.ItemsSource = null;

            Items.Clear();

            string str = searchbox.Text;
            if (str == null)
                str = "";
            str = str.Trim();

            foreach (SSDealerPercentage s in m_Web.Records)
            {
                // For example, search text " ab " trims to "ab" and matches Name "Cabot"
                // regardless of case; blank text keeps every record.
                if (str.Length <= 0 || (s.Name.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    Items.Add(s);
                }
            }

            lstRecord.ItemsSource = Items;
        }
    }
}
