/*
 * Collects a six-digit PIN to create, change or disable it, then sends the action, the current PIN
 * and the new PIN to a web service. The constructor fixes the choice and which entry fields show.
 * Submit validates the input, and for a change it first takes the current PIN and then asks for
 * the new PIN twice. A timer keeps re-focusing the first field until typing starts. Completion
 * updates the global PIN flag and closes the modal page.
 */
using System;
using System.Threading;
using Lanvitec.Security.Encryption.AES;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmPinForm : SSContentPage
    {
        /// <summary>
        /// The enum value's name, such as "Change", is sent to the server as the action in
        /// SubmitPIN.
        /// </summary>
        public enum PINChoise { Create, Change, Disable }

        #region Private Variable

        SSWebServiceDealerSetPIN m_Web;
        SSAES m_AES = new SSAES();
        PINChoise m_PINChoise = PINChoise.Create;
        Timer m_Timer;

        #endregion

        #region Properties

        public string PIN { get { return viewPIN1.PIN; } }
        /// <summary>
        /// For a change this holds the current PIN from the first stage; for Create and Disable it
        /// is copied from the first field just before sending.
        /// </summary>
        public string OriginalPIN { get; set; } = "";

        #endregion

        #region Constructor

        public frmPinForm(PINChoise choice)
        {
            InitializeComponent();
            m_PINChoise = choice;
            ValidateControl();
        }
        #endregion

        #region Local Commands

        protected override void OnAppeared()
        {
            base.OnAppeared();
            // The timer fires first after 2 seconds and then every second, focusing the first
            // field while it has fewer than 6 characters.
            m_Timer = new Timer(TimerCallbacks, null, 2000, 1000);
            viewPIN1.OnTextChanged += viewPIN1_OnTextChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Passing -1 for both due time and period (Timeout.Infinite) stops the timer without
            // disposing it; OnAppeared creates a new one.
            m_Timer.Change(-1, -1);
        }
        private void viewPIN1_OnTextChanged()
        {
            // Stopping the refocus once typing starts keeps it from pulling focus back from the
            // second field.
            m_Timer.Change(-1, -1);
            if(viewPIN1.PIN.Length >= 6 && viewPIN2.IsVisible) viewPIN2.Focus();
        }

        private void viewPIN2_OnTextChanged()
        {
            m_Timer.Change(-1, -1);
        }


        private void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            if (!ValidateInput()) return;

            // If change PIN, then move to 2nd stage
            if (m_PINChoise == PINChoise.Change && !viewPIN2.IsVisible)
            {
                // The first submit of a change only stores the current PIN and clears both fields;
                // the next submit runs with the second field visible, so both entries must match
                // before sending.
                OriginalPIN = viewPIN1.PIN;

                viewPIN1.Caption = "Enter your new password";
                viewPIN2.IsVisible = true;
                viewPIN1.PIN = ""; viewPIN2.PIN = "";
                return;
            }
            // Just in case not change PIN
            if (m_PINChoise != PINChoise.Change) OriginalPIN = viewPIN1.PIN;

            SubmitPIN();
        }

        private void TimerCallbacks(object obj)
        {
            // Timer callbacks run on a thread-pool thread, so the focus call is marshalled to the
            // UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (viewPIN1.PIN.Length < 6) viewPIN1.Focus();
            });
        }

        private void ValidateControl()
        {
            // Only display PIN2 for create PIN
            viewPIN2.IsVisible = m_PINChoise == PINChoise.Create;

            string strTitle = "Create PIN";
            if (m_PINChoise == PINChoise.Change) strTitle = "Change PIN";
            if (m_PINChoise == PINChoise.Disable) strTitle = "Disable PIN";

            viewTop.Title = strTitle;
        }

        private bool ValidateInput()
        {
            // Validate length of PIN must be 6 digits
            if (viewPIN1.PIN.Length != 6)
            {
                // The alert is not awaited, so validation returns false at once while the alert is
                // still showing.
                DisplayAlert(viewTop.Title, "PIN must be 6 digits", LanguageController.OK);
                return false;
            }

            // Validate PIN2 if it is visible
            if (viewPIN2.IsVisible)
            {
                if (viewPIN1.PIN != viewPIN2.PIN)
                {
                    DisplayAlert(viewTop.Title, "PIN not matched", LanguageController.OK);
                    return false;
                }
            }


            // All is validated
            return true;
        }

        /// <summary>
        /// Submit set pin to server
        /// </summary>
        private void SubmitPIN()
        {
            // For Create and Disable both PIN arguments are the first field's value.
            m_Web = new SSWebServiceDealerSetPIN(m_PINChoise.ToString(), OriginalPIN, PIN);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();

        }
        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog("Please wait..");
        }

        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_Web.Successful)
            {
                DisplayAlert(viewTop.Title, m_Web.Status, LanguageController.OK);
            }
            else if (m_Web.Successful)
            {
                // On success HasPIN becomes true for Create and Change and false for Disable.
                SSGlobal.HasPIN = m_PINChoise == PINChoise.Disable ? false : true;
                DisplayAlert(viewTop.Title, m_Web.Message, LanguageController.OK);
                Navigation.PopModalAsync();
            }
        }

        #endregion
    }
}
