/*
 * Loads a payment gateway page in a WebView for one bank-in record and polls the server for that
 * record until its status no longer contains "N". The web view hands non-HTTP URLs to the platform
 * launcher and reveals frameBack when a callback page loads. Polling runs on new background
 * threads: each round sleeps two seconds, then starts an SSWebServiceBankInHistoryByID request.
 * Its completion either schedules the next round or unwinds the modal stack and shows the result
 * page. While the page is hidden, a round stops and sets m_PollPending, and OnAppearing starts
 * polling again.
 */
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
namespace Lanvitec.VMS.Mobile
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class frmBankInPaymentGateway : SSContentPage
    {
        frmBankInResult m_Result;
        System.Threading.Timer m_TimerCheck;
        SSWebServiceBankInHistoryByID history;
        /// <summary>
        /// The UI thread writes these flags and the polling threads read them. m_PollPending marks
        /// that a round stopped while the page was hidden, so OnAppearing restarts polling exactly
        /// once.
        /// </summary>
        volatile bool m_Paused = false;
        volatile bool m_PollPending = false;
        string PaymentGatewayURL
        {
            get
            {
                // The gateway name comparison ignores case and selects the URL carrying the bank
                // ID; any other value selects the URL carrying SSGlobal.Token.
                if(string.Compare(SSGlobal.PaymentGateway, "EGHL", true) == 0)
                {
                    return "https://www.gateway-portal.example/vms/integration/eghl/eghl_request.aspx?mobile=1&id=" + m_StrBankID;
                }
                return  "https://www.gateway-portal.example/vms/integration/ipay/ipay_request_mobile.aspx?tid=" + SSGlobal.Token;
            }
        }
        string m_StrBankID = "";
        public frmBankInPaymentGateway(string StrBankID)
        {
            m_StrBankID = StrBankID;
            InitializeComponent();
        }        
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            // The page starts loading before the first polling round is scheduled.
            GotoWeb();
            CheckHistoryThread();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_Paused = false;
            if (m_PollPending)
            {
                m_PollPending = false;
                CheckHistoryThread();
            }
        }
        protected override void OnDisappearing()
        {
            m_Paused = true;
            base.OnDisappearing();
        }
        void EnableTimer()
        {
        }
        void GotoWeb()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
            this.web.Source = PaymentGatewayURL;
        }
        void web_Navigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }
        void web_Navigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            ProgressDialog.Hide();
            string StrUrl = e.Url;
            // Non-HTTP URLs are opened outside the app, and the web view is hidden so the page no
            // longer shows the unloadable address.
            if (!StrUrl.ToUpper().StartsWith("HTTP"))
            {
                try
                {
                    this.web.IsVisible = false;
                    Xamarin.Essentials.Launcher.OpenAsync(StrUrl);
                }
                catch (Exception ex)
                {
                    DisplayAlert(Title, ex.Message, LanguageController.OK);
                }
                return;
            }
            // Reaching either callback page reveals frameBack; polling keeps running independently
            // of what the web view shows.
            if (StrUrl.Contains("/callback_ipay_mobile.aspx") || StrUrl.Contains("/eghl_callback_mobile.aspx"))
            {                              
                frameBack.IsVisible = true;
                return;
            }
        }
        void cmdSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync(true);
        }
        void TimerCallback(Object ObjState)
        {
        }
        void CheckHistoryThread()
        {
            Thread thread = new Thread(new ThreadStart(CheckHistory));
            thread.Start();
        }
        void CheckHistory()
        {
            // The sleep spaces out the rounds. A page hidden during the sleep ends the round and
            // leaves the restart to OnAppearing. A page that has not yet appeared gets a fresh
            // round instead of a request.
            Thread.Sleep(2000);
            if (m_Paused)
            {
                m_PollPending = true;
                return;
            }
            if (FormAppeared == false)
            {
                CheckHistoryThread();
                return;
            }
            // Each round creates a new service object and attaches its handlers before Start,
            // replacing the shared history field that History_OnCompleted reads.
            history = new SSWebServiceBankInHistoryByID(m_StrBankID);
            history.OnStarted += History_OnStarted;
            history.OnCompleted += History_OnCompleted;
            history.Start();
        }

        private void History_OnStarted()
        {
            
        }

        private void History_OnCompleted()
        {
            if (m_Paused)
            {
                m_PollPending = true;
                return;
            }
            if (history.Successful)
            {
                // A status containing "N" in any case triggers another round. Any other status
                // unwinds the modals down to an account page or the menu page, then pushes the
                // result page modally. A failed request shows its status and ends polling.
                if (history.BankInHistory.Status.ToUpper().Contains("N"))
                {
                    CheckHistoryThread();
                    return;
                }
                else
                {                    
                    SSNavigationPage.PopModalPageToPage(Navigation, (Page p) => p is frmAccount || p == SSGlobal.MenuPage);
                    m_Result = new frmBankInResult(history.BankInHistory);
                    Navigation.PushModalAsync(m_Result);
                }
            }
            else
            {
                DisplayAlert(Title, history.Status, LanguageController.OK);
            }
        }
    }
}
