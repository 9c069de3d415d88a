/*
 * Lets the user transfer an amount to the given dealer, after showing that dealer's name, number,
 * balance and join date. Submit checks the amount, asks for confirmation, disables the button and
 * starts a web service request. The request's started and completed events show and hide a
 * progress dialog. On success, modals are popped back to the account page and the transaction list
 * is opened.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDealerTransfer : SSContentPage
    {
        SSDealer m_Dealer;
        /// <summary>
        /// Replaced on each submit; Transfer_OnCompleted reads its Successful and Status.
        /// </summary>
        SSWebServiceSubmitDealerTransfer m_Transfer;

        public frmDealerTransfer(SSDealer dealer)
        {
            InitializeComponent();

            m_Dealer = dealer;

            DisplayInfo();
        }

        async void Submit_Clicked(object sender, EventArgs e)
        {
            if (!ValidateInput())
                return;

            bool answer = await DisplayAlert("Transfer", "Are you sure to transfer?", "Yes", "No");

            if (!answer)
                return;

            // Blocks repeat taps while a request runs; Transfer_OnCompleted re-enables it whatever
            // the outcome.
            cmdSubmit.IsEnabled = false;

            TransferAmount();
        }

        void DisplayInfo()
        {
            Title = m_Dealer.Name;

            lblDealer.Text = m_Dealer.Name;
            lblDealerNumber.Text = m_Dealer.Number;
            lblBalance.Text = $"RM {VMSConvert.ConvertToCurrencyString(m_Dealer.Balance, true)}";
            lblJoinDate.Text = m_Dealer.JoiningDate;
        }

        bool ValidateInput()
        {
            // A conversion exception lands in the catch and yields false, so "abc", "0" and "-5"
            // are all rejected.
            try
            {
                if (VMSConvert.ConvertToDecimal(txtAmount.Text) <= 0)
                {
                    DisplayAlert("Transfer", "Please enter valid amount to transfer", LanguageController.OK);
                    return false;
                }
                else return true;
            }
            catch { }

            return false;
        }

        void TransferAmount()
        {
            decimal amount = VMSConvert.ConvertToDecimal(txtAmount.Text);

            m_Transfer = new SSWebServiceSubmitDealerTransfer(m_Dealer.Code, amount);
            // Handlers are attached before Start so that events raised during Start still reach
            // them.
            m_Transfer.OnStarted += Transfer_OnStarted;
            m_Transfer.OnCompleted += Transfer_OnCompleted;
            m_Transfer.Start();
        }

        void Transfer_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void Transfer_OnCompleted()
        {
            cmdSubmit.IsEnabled = true;

            ProgressDialog.Hide();

            // On failure the service's Status text is shown and the page stays open for a retry.
            if (!m_Transfer.Successful)
            {
                DisplayAlert("Transfer", m_Transfer.Status, LanguageController.OK);
                return;
            }

            DisplayAlert("Transfer", LanguageController.Successful, LanguageController.OK);

            //Pop back to my account page
            SSNavigationPage.PopModalPageToPage(Navigation, x => x is frmAccount);

            //Push to transaction list
            Navigation.PushModalAsync(new frmTransactionList(), true);
        }
    }
}
