/*
 * Lets the user pick a bank, enter an amount, reference and remark, and submit a bank-in record
 * through a web-service module. The bank picker is filled on first appearance. Submitting
 * validates the input, asks for confirmation, disables the button and starts the request. The
 * started and completed callbacks show and hide a progress dialog and re-enable the button. On
 * failure they report the status text; on success they confirm and close the modal page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmBankInForm : SSContentPage
    {
        #region "Variable"
        /// <summary>
        /// Holds the request in flight so Bank_OnCompleted can read its Successful and Status; a
        /// new instance replaces it on each submit.
        /// </summary>
        SSWebServiceSubmitBankInInfo m_Bank;
        #endregion

        #region "Constructor / Destructor"
        public frmBankInForm()
        {
            InitializeComponent();
        }
        #endregion

        #region "Event Handler"
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            LoadBankList();
        }

        async void Submit_Clicked(object sender, EventArgs e)
        {
            if (!ValidateInput())
            {
                return;
            }

            bool confirmed = await DisplayAlert("Bank In", "Are you sure?", "Yes", "No");
            if (!confirmed)
            {
                return;
            }

            // Bank_OnCompleted re-enables the button, so it stays off while a request runs and a
            // second tap cannot start another.
            cmdSubmit.IsEnabled = false;

            SubmitInfo();
        }
        #endregion

        #region "Method"
        void LoadBankList()
        {
            cboBank.ItemsSource = new SSResourceBankList().LstRecord;
        }

        bool ValidateInput()
        {
            try
            {
                if (cboBank.SelectedItem == null)
                {
                    DisplayAlert(this.Title, "Please select bank", LanguageController.OK);
                    return false;
                }

                // Zero or negative amounts fail here, and any exception, such as Trim on null
                // text, lands in the catch with the same message.
                if (VMSConvert.ConvertToDecimal(txtAmount.Text.Trim()) <= 0)
                {
                    DisplayAlert("Bank In", "Please enter valid amount", LanguageController.OK);
                    return false;
                }
            }
            catch
            {
                DisplayAlert("Bank In", "Please enter valid amount", LanguageController.OK);
                return false;
            }

            return true;
        }

        void SubmitInfo()
        {
            string bank = ((SSBank)cboBank.SelectedItem).Name;
            string reference = txtReference.Text;
            string remark = txtRemark.Text;
            decimal amount = VMSConvert.ConvertToDecimal(txtAmount.Text.Trim());

            // Reference and remark may be null when left blank, and they are then passed on as
            // null.
            if (reference != null)
                reference = reference.Trim();
            if (remark != null)
                remark = remark.Trim();

            m_Bank = new SSWebServiceSubmitBankInInfo(bank, amount, reference, remark);
            // Both handlers are attached before Start so no event is raised without a listener.
            m_Bank.OnStarted += new SSWebServiceModule.Started(Bank_OnStarted);
            m_Bank.OnCompleted += new SSWebServiceModule.Complete(Bank_OnCompleted);
            m_Bank.Start();
        }

        void Bank_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void Bank_OnCompleted()
        {
            ProgressDialog.Hide();

            cmdSubmit.IsEnabled = true;

            // On failure the page stays open with its entries intact, so the user can correct them
            // and submit again.
            if (!m_Bank.Successful)
            {
                DisplayAlert("Bank In", m_Bank.Status, LanguageController.OK);
                return;
            }


            DisplayAlert("Bank In", "Completed", LanguageController.OK);
            Navigation.PopModalAsync();
        }
        #endregion
    }
}
