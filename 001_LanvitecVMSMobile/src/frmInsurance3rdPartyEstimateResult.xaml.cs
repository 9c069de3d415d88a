/*
 * Shows a third-party insurance estimate handed in at construction and lets the user confirm it as
 * a quotation. Each time the page appears, the estimate's values are copied into the on-screen
 * fields. Submit starts a web service call for the estimate's quotation ID, and its started and
 * completed events show and hide a progress dialog. On success the page switches to a confirmed
 * state showing the cover note code; on failure the service status appears in an alert.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsurance3rdPartyEstimateResult : SSContentPage
    {
        private SSInsurance3rdPartyEstimate m_estimate;
        private SSWebServiceInsuranceSet3rdPartyConfirmQuotation m_Web;

        /// <summary>
        /// The estimate is only stored here; filling the fields waits until OnAppearing.
        /// </summary>
        public frmInsurance3rdPartyEstimateResult(SSInsurance3rdPartyEstimate estimate)
        {
            m_estimate = estimate;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the fields are refilled whenever the page comes back
            // into view.
            LoadInformation();
        }

        void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            ConfirmQuotation();
        }

        void cmdClose_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync(true);
        }

        private void ConfirmQuotation()
        {
            // A new service object is created on each submit, and m_Web is replaced so
            // Web_OnCompleted reads the result of the latest call.
            m_Web = new SSWebServiceInsuranceSet3rdPartyConfirmQuotation(m_estimate.QuotationID);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();
            if (!m_Web.Successful)
            {
                DisplayAlert(this.Title, m_Web.Status, LanguageController.OK);
            }
            else
            {
                // Once confirmed, only Close remains visible, so the quotation cannot be submitted
                // again from this page.
                this.cmdCancel.IsVisible = false;
                this.cmdSubmit.IsVisible = false;
                this.cmdClose.IsVisible = true;
                this.lblReference.Text = m_Web.CoverNote.CoverNoteCode;
                this.pnlReference.IsVisible = true;
            }
        }

        private void LoadInformation()
        {
            try
            {
                this.NVVehicleType.Value = m_estimate.VehicleType;
                this.NVYearMake.Value = m_estimate.MakeYear;
                this.NVCC.Value = m_estimate.CC;
                this.lblActualPrice.Text = "MYR " + m_estimate.ActualPrice;
                this.lblFinalPrice.Text = "MYR " + m_estimate.FinalPrice;
                // A blank or whitespace-only loading amount, such as "  ", trims to length 0 and
                // is shown as "MYR 0".
                this.lblLoadingAmount.Text = "MYR " + (m_estimate.LoadingAmount.Trim().Length <= 0 ? "0" : m_estimate.LoadingAmount);
                this.lblLoadingPercentage.Text = m_estimate.LoadingPercentage + "%";
                this.lblTax.Text = m_estimate.Tax + "%";
                this.lblPostage.Text = "MYR " + m_estimate.Postage;
                this.lblTotalYear.Text = m_estimate.TotalYear;
                this.NVNCD.Value = m_estimate.NCD + "%";
            }
            catch
            {
                // Any exception while filling, such as a null estimate or value, ends here; fields
                // set before the failure keep their new values.
                DisplayAlert(this.Title, "Failed to retrieve information", LanguageController.OK);
            }
        }
    }
}
