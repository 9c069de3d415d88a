/*
 * Shows a web payment page for one bank-in in a WebView and, on background threads, polls that
 * bank-in's history every two seconds. Navigation events show and hide the loading dialog. URLs
 * that are not HTTP are handed to the device launcher. The callback page reveals the back frame.
 * Polling stops on a failed query, when it shows an alert, or once the status has no "N", when it
 * unwinds the modal stack and opens the result page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmPaymentIPay : SSContentPage
    {
        /// <summary>
        /// Result page, created once polling sees a finished status.
        /// </summary>
        private frmBankInResult m_Result;
        private System.Threading.Timer m_TimerCheck;
        private string m_StrBankID = "";
        /// <summary>
        /// Replaced on every poll and read by History_OnCompleted for that poll's outcome.
        /// </summary>
        private SSWebServiceBankInHistoryByID history;

        public frmPaymentIPay(string StrBankID)
        {
            m_StrBankID = StrBankID;
            InitializeComponent();
        }

        /// <summary>
        /// Starts the page load and the polling chain together, only on first appearance.
        /// </summary>
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            GotoWeb();
            CheckHistoryThread();
        }

        void EnableTimer()
        {
        }

        void GotoWeb()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
            
            string url = "https://www.vms-portal.example/vms/integration/ipay/ipay_request_mobile.aspx?tid=" + SSGlobal.Token;            
            web.Source = url;            
        }

        void web_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ProgressDialog.Hide();

            string StrURL = e.Url;            

            // Non-HTTP schemes go to the device launcher and the WebView is hidden.
            if (!StrURL.ToUpper().StartsWith("HTTP"))
            {
                try
                {
                    web.IsVisible = false;
                    Xamarin.Essentials.Launcher.OpenAsync(StrURL);
                }
                catch (Exception ex)
                {
                    DisplayAlert(this.Title, ex.Message, LanguageController.OK);
                }
            }
            else if (StrURL.Contains("/callback_ipay_mobile.aspx"))
            {
                // Reaching the callback page ends the web flow, so the back frame becomes
                // available.
                frameBack.IsVisible = true;
            }
        }

        void cmdSubmit_Clicked(object sender, EventArgs e)
        {            
            Navigation.PopModalAsync(true);
        }

        void TimerCallback(object ObjState)
        {
        }

        void CheckHistoryThread()
        {
            System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(CheckHistory));
            th.Start();
        }

        void CheckHistory()
        {
            // Each poll runs on a fresh thread; until FormAppeared is true it only re-spawns
            // itself, giving a retry about every two seconds.
            System.Threading.Thread.Sleep(2000);
            
            if (!FormAppeared)
            {
                CheckHistoryThread();
                return;
            }                        

            history = new SSWebServiceBankInHistoryByID(m_StrBankID);
            // Handlers are attached before Start so completion is observed.
            history.OnStarted += new SSWebServiceModule.Started(History_OnStarted);
            history.OnCompleted += new SSWebServiceModule.Complete(History_OnCompleted);
            history.Start();
        }        

        void History_OnStarted()
        {
        }

        void History_OnCompleted()
        {
            if (!history.Successful) //failed
            {
                // A failed query shows its status and starts no further poll.
                this.DisplayAlert(this.Title, history.Status, LanguageController.OK);                
            }            
            else if (history.BankInHistory.Status.ToUpper().Contains("N"))
            {
                // Any "N" in the status, in either case, schedules another poll two seconds later.
                CheckHistoryThread();
                return;
            }
            else
            {
                // Pops modal pages back to the account or menu page before showing the result on
                // top.
                SSNavigationPage.PopModalPageToPage(Navigation, (Page p) => p is frmAccount || p == SSGlobal.MenuPage);

                m_Result = new frmBankInResult(history.BankInHistory);                
                Navigation.PushModalAsync(m_Result);
            }
        }
    }
}
