/*
 * Shows a list of bank-in history records, reloaded from a web service whenever the page appears
 * or the list is pulled to refresh. GetBankInList starts a request, and BankIn_OnCompleted ends
 * the loading indicators, then shows the service status or refills Items. Adding opens a blank
 * form, and tapping a row opens that record's result page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Newtonsoft.Json.Linq;

using System.Collections.ObjectModel;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBankIn : SSContentPage
    {
        /// <summary>
        /// A new request object is assigned on every load, and the completion handler reads from
        /// this field.
        /// </summary>
        SSWebServiceBankInHistory m_BankIn;
        public ObservableCollection<SSBankInHistory> Items = new ObservableCollection<SSBankInHistory>();

        public frmBankIn()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GetBankInList();
        }

        void lstBankIn_Refreshing(object sender, EventArgs e)
        {
            GetBankInList();
        }

        void cmdAdd_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmBankInForm(), true);
        }

        void New_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmBankInForm(), true);
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // The selection is cleared after opening so that tapping the same row again still
            // raises ItemTapped.
            Navigation.PushModalAsync(new frmBankInResult((SSBankInHistory)e.Item), true);

            ((ListView)sender).SelectedItem = null;
        }

        private void GetBankInList()
        {
            ProgressDialog.ShowDialog("Loading..");

            m_BankIn = new SSWebServiceBankInHistory();
            m_BankIn.OnCompleted += BankIn_OnCompleted;
            m_BankIn.Start();
        }

        private void BankIn_OnCompleted()
        {
            ProgressDialog.Hide();
            lstBankIn.IsRefreshing = false;

            // On failure, the list keeps showing its previous Items.
            if (!m_BankIn.Successful)
            {
                DisplayAlert(LanguageController.BankIn, m_BankIn.Status, LanguageController.OK);

                return;
            }

            lstBankIn.ItemsSource = null;  
            Items.Clear();

            foreach (SSBankInHistory objResult in m_BankIn.BankInHistory)
            {
                Items.Add(objResult);
            }

            lstBankIn.ItemsSource = Items;
        }
    }
}
