/*
 * Shows a searchable list of dealers fetched from a web service and opens a transfer page for a
 * tapped dealer. Construction and pull-to-refresh start a fetch whose start and completion
 * handlers toggle the loading indicators. On success, the fetched list is filtered by the search
 * text into Items and bound to the list view. Pressing search or clearing the box refilters the
 * last fetched list without calling the service again.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDealerList : SSContentPage
    {
        /// <summary>
        /// Holds the most recent fetch; FilterListing reads its DealerList, so filtering relies on
        /// a fetch having completed.
        /// </summary>
        SSWebServiceGetDealers m_Dealer;

        public ListOfDealerList Items = new ListOfDealerList();

        public frmDealerList()
        {
            InitializeComponent();

            Init();
        }

        void lstDealer_Refreshing(object sender, EventArgs e)
        {
            GetDealerList();
        }

        void New_Clicked(object sender, EventArgs e)
        {
            DisplayAlert("Dealer", "Add Delaer", LanguageController.OK);
        }

        void Search_Pressed(object sender, EventArgs e)
        {
            FilterListing();
        }

        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only null or empty text refilters, so clearing the box restores the full list, while
            // typed text waits for the search to be pressed.
            if (searchbox.Text == null || searchbox.Text.Length <= 0)
            {
                FilterListing();
            }
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // The selection is reset after pushing so the tapped row does not stay highlighted.
            Navigation.PushModalAsync(new frmDealerTransfer((SSDealer)e.Item), true);

            ((ListView)sender).SelectedItem = null;
        }

        void Init()
        {
            GetDealerList();
        }

        protected override void InitAndroid()
        {
            searchbox.HeightRequest = 40;
        }

        void GetDealerList()
        {
            // The trimmed search text is sent to the service, and FilterListing applies the same
            // text again locally.
            string name = searchbox.Text != null ? searchbox.Text.Trim() : "";

            m_Dealer = new SSWebServiceGetDealers(name);
            m_Dealer.OnStarted += Dealer_OnStarted;
            m_Dealer.OnCompleted += Dealer_OnCompleted;
            m_Dealer.Start();
        }

        void Dealer_OnStarted()
        {
            loading.IsRunning = true;
            loading.IsVisible = true;
            ProgressDialog.ShowDialog("Loading");
        }

        void Dealer_OnCompleted()
        {
            ProgressDialog.Hide();
            loading.IsRunning = false;
            loading.IsVisible = false;
            // Stops the pull-to-refresh spinner started through lstDealer_Refreshing.
            lstDealer.IsRefreshing = false;

            if (m_Dealer.Successful == false)
            {
                DisplayAlert("Dealer", m_Dealer.Status, LanguageController.OK);
            }
            else
            {
                FilterListing();
            }
        }

        void FilterListing()
        {
            // The source is detached before Items is rebuilt and reassigned at the end.
            lstDealer.ItemsSource = null;
            Items.Clear();

            string name = searchbox.Text;
            if (name == null)
                name = "";
            name = name.Trim();

            List<SSDealer> dealers = m_Dealer.DealerList;
            for (int i = 0; i < dealers.Count; i++)
            {
                SSDealer item = dealers[i];

                // Case-insensitive substring match, e.g. "ace" keeps "Pacer Motors"; empty text
                // keeps every dealer.
                if (name.Length <= 0 || item.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Items.Add(item);
                }
            }
            lstDealer.ItemsSource = Items;
        }
    }
}
