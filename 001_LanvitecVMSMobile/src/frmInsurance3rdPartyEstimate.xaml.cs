/*
 * A page for requesting a third-party insurance estimate for the vehicle in the given order. On
 * construction it fills the year picker and asks a web service for the vehicle's stored details,
 * which prefill the form when they arrive. Changing the vehicle type reloads the NCD choices.
 * Submitting validates the four inputs and starts the estimate request. On success it opens the
 * result page with the returned estimate.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using Newtonsoft.Json;
using Lanvitec.Security;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsurance3rdPartyEstimate : SSContentPage
    {
        /// <summary>
        /// Supplies the vehicle number and owner ID sent with both web requests.
        /// </summary>
        SSInsuranceOrder                m_Order;
        SSWebServiceInsuranceGetNCD     m_WebNCD;
        /// <summary>
        /// Kept in a field so the completion handler can read the outcome and the returned
        /// estimate.
        /// </summary>
        SSWebServiceInsuranceGet3rdPartyEstimate m_Web;
        public frmInsurance3rdPartyEstimate(SSInsuranceOrder Order)
        {
            m_Order = Order;
            InitializeComponent();
            // Years must be loaded before the details request starts, so the returned make year
            // can match an existing item when it is selected.
            LoadMakeYear();
            GetNCD();
        }

        private void cboVehicleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadNCD();
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            if (this.ValidateInput() == false)
                return;

            // The Submit button and the Next image share this path: validation, then the request.
            this.GetEstimate();
        }

        private void imgCancel_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void imgNext_Tapped(object sender, EventArgs e)
        {
            if (this.ValidateInput() == false)
                return;

            this.GetEstimate();
        }

        private void LoadMakeYear()
        {
            // Lists years from the current year down to 1990, newest first.
            for (int year = DateTime.Today.Year; year >= 1990; year--)
            {
                this.cboYearMake.Items.Add(year.ToString());
            }
        }
        private void LoadNCD()
        {
            this.cboNCD.Items.Clear();

            // Taxis, and the default enum value, get the shorter list. Any other type gets the
            // longer list.
            if (GetVehicleType() == InsuranceVehicleType.TAXI || GetVehicleType() == default(InsuranceVehicleType))
            {
                this.LoadNCDPublicTaxi();
            }
            else
            {
                this.LoadNCDOther();
            }
        }
        private void LoadNCDPublicTaxi()
        {
            // These strings are matched by text against the NCD percent returned by the service,
            // so their exact form matters for prefilling.
            this.cboNCD.Items.Add("0");
            this.cboNCD.Items.Add("15");
            this.cboNCD.Items.Add("20");
            this.cboNCD.Items.Add("25");
        }
        private void LoadNCDOther()
        {
            this.cboNCD.Items.Add("0");
            this.cboNCD.Items.Add("25");
            this.cboNCD.Items.Add("30");
            this.cboNCD.Items.Add("38.33");
            this.cboNCD.Items.Add("45");
            this.cboNCD.Items.Add("55");
        }
        /// <summary>
        /// Checks run in picker order and stop at the first failure, which is reported in an alert.
        /// </summary>
        private Boolean ValidateInput()
        {
            if (this.cboVehicleType.SelectedItem == null)
            {
                this.DisplayAlert(this.Title, "Please select vehicle type", LanguageController.OK);
                return false;
            }

            if (this.cboYearMake.SelectedItem == null)
            {
                this.DisplayAlert(this.Title, "Please select year make", LanguageController.OK);
                return false;
            }

            int IntCC = 0;
            // CC only has to parse as a whole number here. The text itself, trimmed, is what gets
            // sent and stored.
            if (Int32.TryParse(this.txtCC.Text, out IntCC) == false)
            {
                this.DisplayAlert(this.Title, "Please enter valid CC", LanguageController.OK);
                return false;
            }

            if (this.cboNCD.SelectedItem == null)
            {
                this.DisplayAlert(this.Title, "Please select valid NCD", LanguageController.OK);
                return false;
            }

            return true;
        }
        private InsuranceVehicleType GetVehicleType()
        {
            // Maps the picker's display text, ignoring case, to the enum. Any other text gives
            // Unknown.
            string Type = this.cboVehicleType.SelectedItem.ToString();

            if (String.Compare(Type, "MOTORCYCLE", true) == 0)
                return InsuranceVehicleType.MOTOR;
            if (String.Compare(Type, "PRIVATE CAR", true) == 0)
                return InsuranceVehicleType.CAR;
            if (String.Compare(Type, "PUBLIC TAXI", true) == 0)
                return InsuranceVehicleType.TAXI;

            return InsuranceVehicleType.Unknown;
        }
        private void GetEstimate()
        {
            // The service receives the enum name, not the picker's display text.
            string VehicleType      = GetVehicleType().ToString();
            string StrCC            = this.txtCC.Text.Trim();
            string NCD              = this.cboNCD.SelectedItem.ToString();
            string YearMake         = this.cboYearMake.SelectedItem.ToString();

            m_Web = new SSWebServiceInsuranceGet3rdPartyEstimate(m_Order.VehicleNumber, m_Order.OwnerID, VehicleType, YearMake, StrCC, NCD);
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }
        private void Web_OnStarted()
        {
            // The dialog opened here is closed at the start of the completion handler.
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }
        private void Web_OnCompleted()
        {
            ProgressDialog.Hide();

            if (m_Web.Successful == false)
            {
                this.DisplayAlert(LanguageController.Insurance, m_Web.Status, LanguageController.OK);
                return;
            }

            // Overwrites these estimate fields with the values as entered on this page, so the
            // result page shows the user's input.
            m_Web.m_estimate.VehicleType    = this.cboVehicleType.SelectedItem.ToString();
            m_Web.m_estimate.CC             = this.txtCC.Text.Trim();
            m_Web.m_estimate.MakeYear       = this.cboYearMake.SelectedItem.ToString();

            this.Navigation.PushAsync(new frmInsurance3rdPartyEstimateResult(m_Web.m_estimate), true);
        }
        private void GetNCD()
        {
            m_WebNCD = new SSWebServiceInsuranceGetNCD(this.m_Order.VehicleNumber, this.m_Order.OwnerID);
            m_WebNCD.OnStarted += WebNCD_OnStarted;
            m_WebNCD.OnCompleted += WebNCD_OnCompleted;
            m_WebNCD.Start();
        }
        private void WebNCD_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }
        private void WebNCD_OnCompleted()
        {
            ProgressDialog.Hide();

            if (m_WebNCD.Successful == false)
            {
                this.DisplayAlert(this.Title, "Failed to get vehicle details", LanguageController.OK);
                return;
            }

            this.cboYearMake.SelectedItem = m_WebNCD.NCD.VehicleMakeYear;
            this.txtCC.Text = m_WebNCD.NCD.VehicleCC;

            // Setting the vehicle type raises SelectedIndexChanged, which reloads the NCD list.
            // That must happen before the NCD selection below, so the returned percent can match
            // an item. Service types other than CAR or MOTOR leave the vehicle type unchanged.
            if (String.Compare(m_WebNCD.NCD.VehicleType, "CAR", true) == 0)
                this.cboVehicleType.SelectedItem = "PRIVATE CAR";

            if (String.Compare(m_WebNCD.NCD.VehicleType, "MOTOR", true) == 0)
                this.cboVehicleType.SelectedItem = "MOTORCYCLE";

            this.cboNCD.SelectedItem = m_WebNCD.NCD.NCDPercent;
        }
    }
}
