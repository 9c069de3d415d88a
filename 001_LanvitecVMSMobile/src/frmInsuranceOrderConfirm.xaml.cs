/*
 * Shows one quotation of an insurance order and lets the user confirm it by entering owner
 * details. The order and quotation come in through the constructor, and DisplayInfo redraws the
 * page when it appears and whenever the road tax switch changes. Confirming builds a web service
 * call from the entered fields. That call's started and completed events drive a progress dialog,
 * an alert and, on success, a return to the order list page.
 */
using System;

using Xamarin.Forms;
namespace Lanvitec.VMS.Mobile
{
    public partial class frmInsuranceOrderConfirm : SSContentPage
    {
        private SSInsuranceOrderHistory    m_Order          = null;
        private SSInsuranceRequestOrderQuotation m_Quot     = null;
        private SSWebServiceInsuranceConfirmQuotation m_Confirm = null;

        public frmInsuranceOrderConfirm(SSInsuranceOrderHistory order, SSInsuranceRequestOrderQuotation quotation)
        {
            InitializeComponent();

            m_Order     = order;
            m_Quot      = quotation;
        }

        protected override void OnAppeared()
        {
            base.OnAppeared();

            DisplayInfo();
        }

        private void chkRoadTax_Toggled(object sender, ToggledEventArgs e)
        {
            // The flag is written into the quotation before DisplayInfo runs, so the redraw reads
            // the updated quotation.
            m_Quot.WithRoadTax      = chkRoadTax.IsToggled;
            NVRoadTaxAmount.StrikeThrough = !chkRoadTax.IsToggled;

            DisplayInfo();
        }

        private async void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // ConfirmQuotation runs only when the user picks OK in the prompt.
            if (await DisplayAlert(Title, "Are you sure to confirm this quotation?", LanguageController.OK, LanguageController.Cancel))
                ConfirmQuotation();
        }

        private void DisplayInfo()
        {
            lblVehicleNumber.Text   = m_Order.VehicleNumber;
            lblOwnerID.Text         = m_Order.OwnerID;

            NVInsuranceCompany.Value = m_Quot.InsuranceCompany;
            NVNCD.Value             = m_Quot.NCD;
            NVExtraCover.Value      = m_Quot.ExtraCoverAmount.ToCurrency(true);
            NVNettAmount.Value      = m_Quot.TotalNett.ToCurrency(true);
            NVRoadTaxAmount.Value   = m_Quot.RoadTaxAmount.ToCurrency(true);
            NVTotalPayable.Value    = m_Quot.TotalPayableFinal.ToCurrency(true);
            NVRemark.Value          = m_Quot.Remark;

            // The frame shows when this quotation is the one already ordered, meaning its
            // QuotationID matches case-insensitively and its order Code is not blank. It also
            // shows when no quotation of the order has been ordered yet. For example, if another
            // quotation already has Code "A1", the frame stays hidden for this one.
            frameOwnerInfo.IsVisible = null != m_Order.Quotations.Find(p => p.InsuranceOrder.Code.Trim().Length > 0 && string.Compare(p.QuotationID, m_Quot.QuotationID, true) == 0) ||
                                       null == m_Order.Quotations.Find(p => p.InsuranceOrder.Code.Trim().Length > 0);
            // The submit button shares the frame's visibility, so a quotation that is not
            // orderable cannot be submitted.
            cmdSubmit.IsVisible = frameOwnerInfo.IsVisible;

            // An already ordered quotation switches to read-only labels, hides the inputs, the
            // switch and the submit button, and strikes the road tax amount when HasRoadTax is
            // zero or less.
            if (m_Quot.InsuranceOrder.Code.Trim().Length > 0)
            {
                lblName.Text                = m_Quot.InsuranceOrder.Name;
                lblContactNo.Text           = m_Quot.InsuranceOrder.Contact;
                lblAddressPolicy.Text       = m_Quot.InsuranceOrder.AddressPolicy;
                lblAddressRoadtax.Text      = m_Quot.InsuranceOrder.AddressRoadtax;
                NVRoadTaxAmount.StrikeThrough = m_Quot.InsuranceOrder.HasRoadTax <= 0;

                chkRoadTax.IsVisible        = false;
                lblName.IsVisible           = true;
                lblContactNo.IsVisible      = true;
                lblAddressPolicy.IsVisible  = true;
                lblAddressRoadtax.IsVisible = true;
                txtName.IsVisible           = false;
                txtContactNo.IsVisible      = false;
                txtAddressPolicy.IsVisible  = false;
                txtAddressRoadtax.IsVisible = false;
                cmdSubmit.IsVisible         = false;
            }
        }

        private void ConfirmQuotation()
        {
            // The entered texts are trimmed, and the road tax choice comes from the switch state.
            m_Confirm                   = new SSWebServiceInsuranceConfirmQuotation(m_Quot.QuotationID, txtName.Text.Trim(), 
                                                              txtContactNo.Text.Trim(), txtAddressPolicy.Text.Trim(), txtAddressRoadtax.Text.Trim(), chkRoadTax.IsToggled);
            // Both handlers are attached before Start so the page receives the call's events.
            m_Confirm.OnStarted         += Confirm_OnStarted;
            m_Confirm.OnCompleted       += Confirm_OnCompleted;
            m_Confirm.Start();   
        }

        private void Confirm_OnStarted()
        {
            ProgressDialog.ShowDialog("Loading");
        }

        private void Confirm_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure the service Status is shown and the page stays open so the user can
            // retry.
            if (!m_Confirm.Successful)
                DisplayAlert(Title, m_Confirm.Status, LanguageController.OK);
            else
            {
                DisplayAlert(Title, "Order Submitted", LanguageController.OK);

                // Modal pages are popped until frmInsuranceOrderList is reached.
                Navigation.PopModalPageToPage(p => p is frmInsuranceOrderList);
            }
        }
    }
}
