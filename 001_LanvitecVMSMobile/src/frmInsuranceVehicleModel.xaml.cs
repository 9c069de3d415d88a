/*
 * Collects vehicle details for an insurance order and passes the filled order to the premium page.
 * When the page first appears it starts three web requests: one for vehicle makes, one for the
 * owner's NCD record, and, once the NCD record names a make, one for vehicle models. The NCD
 * result prefills the form and picks the matching make and model from the other two results, so
 * the make list has to be filled before the NCD callback runs. The NCD result also fixes or frees
 * the policy start date. Submitting validates every field, copies the values into the shared order
 * and opens the premium page modally.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmInsuranceVehicleModel : SSContentPage
    {
        /// <summary>
        /// The order passed in, shown in the header and filled in place on submit before going to
        /// the next page.
        /// </summary>
        SSInsuranceOrder m_Order;

        /// <summary>
        /// Holds the NCD result. GetSelectedModel and CheckPolicyDate read it after its callback
        /// has run.
        /// </summary>
        SSWebServiceInsuranceGetNCD m_WebNCD;

        /// <summary>
        /// Its Records feed the brand picker and the case-insensitive brand-code lookup in
        /// GetSelectedMake.
        /// </summary>
        SSWebServiceInsuranceGetVehicleMake m_WebMake;

        SSWebServiceInsuranceGetVehicleModel m_WebModel;

        /// <summary>
        /// While true, the brand and year selection handlers do not start a model request.
        /// </summary>
        bool m_IsLoading;

        public frmInsuranceVehicleModel(SSInsuranceOrder Order)
        {
            m_Order = Order;
            InitializeComponent();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            
            // The flag covers only the calls below. Any selection change raised inside them is
            // ignored instead of starting its own model request.
            m_IsLoading = true;

            ProgressDialog.ShowDialog("Getting vehicle information");
        
            DisplayInfo();

            // The make request starts before the NCD request because WebNCD_OnCompleted looks the
            // NCD make code up in m_WebMake.Records.
            GetVehicleMake();

            LoadMakeYear();

            GetNCD();
            
            m_IsLoading = false;
        }

        void LoadMakeYear()
        {
            // Adds years from the current one down to 1990 inclusive, newest first. In a year Y
            // that gives Y − 1989 entries.
            int iYear = DateTime.Today.Year;
            for (; iYear >= 1990; iYear--)
                cboYearMake.Items.Add(iYear.ToString());
        }

        void DisplayInfo()
        {
            lblVehicleNumber.Text = m_Order.VehicleNumber;
            lblOwnerID.Text = m_Order.OwnerID;
        }

        void lblModel_TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            cboModel.Focus();
        }

        void imgModel_TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            cboModel.Focus();
        }

        void lblYearMake_TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            cboYearMake.Focus();
        }

        void lblBrand_TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            cboBrand.Focus();
        }

        void cboBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A model lookup needs both a brand and a year, so nothing happens until both are
            // chosen.
            if (cboBrand.SelectedItem == null || cboYearMake.SelectedItem == null || m_IsLoading)
                return;

            GetVehicleModel(((SSInsuranceVehicleMake)cboBrand.SelectedItem).BrandCode, cboYearMake.SelectedItem.ToString());
        }

        void cboModel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Shows "-" when no model is selected. Otherwise the CC comes from the chosen model.
            txtCC.Text = "-";

            if (cboModel.SelectedItem != null)
            {
                txtCC.Text = ((SSInsuranceVehicleModel)(cboModel.SelectedItem)).CC;

                // The free-text model box appears only when the chosen model is named "Other", in
                // any letter case.
                txtModel.IsVisible = string.Compare(((SSInsuranceVehicleModel)(cboModel.SelectedItem)).Model, "Other", true) == 0;
            }
        }

        void cboYearMake_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cboBrand.SelectedItem == null || cboYearMake.SelectedItem == null || m_IsLoading)
                return;

            GetVehicleModel(((SSInsuranceVehicleMake)cboBrand.SelectedItem).BrandCode, cboYearMake.SelectedItem.ToString());
        }

        void txtMarketValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Cuts the text at its first '.', so "12500.75" becomes "12500". Setting Text raises
            // this handler again, but the new text has no dot, so it stops there.
            if (e.NewTextValue == null)
                return;
            if (e.NewTextValue.Contains("."))
            {
                string strValue = e.NewTextValue;
                strValue = strValue.Substring(0, e.NewTextValue.IndexOf('.'));
                txtMarketValue.Text = strValue;
            }
        }
        void txtPostCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same truncation as market value: "12345.6" becomes "12345".
            if (e.NewTextValue == null)
                return;
            if (e.NewTextValue.Contains("."))
            {
                string strValue = e.NewTextValue;
                strValue = strValue.Substring(0, e.NewTextValue.IndexOf('.'));
                txtPostCode.Text = strValue;
            }
        }

        void cmdCancel_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        void cmdSubmit_Clicked(object sender, System.EventArgs e)
        {
            if (!ValidateInput())
                return;

            m_Order.Brand = (SSInsuranceVehicleMake)cboBrand.SelectedItem;
            // With the model picker hidden the code is empty. When "Other" is chosen, the code
            // comes from the picker and the name from the typed text.
            m_Order.ModelCode = cboModel.IsVisible ? ((SSInsuranceVehicleModel)cboModel.SelectedItem).Code : "";
            m_Order.ModelName = txtModel.IsVisible ? txtModel.Text.Trim() : ((SSInsuranceVehicleModel)cboModel.SelectedItem).Model;
            m_Order.EngineNumber = txtEngineNumber.Text.Trim();
            m_Order.ChassisNumber = txtChassisNumber.Text.Trim();
            m_Order.VehicleCC = txtCC.Text.Trim();
            m_Order.MakeYear = cboYearMake.SelectedItem.ToString();
            m_Order.MarketValue = txtMarketValue.Text.Trim();
            // Reads m_Order.NCD, which is only set once the NCD request completes.
            m_Order.NCDPercent = m_Order.NCD.NCDPercent.Trim();
            m_Order.PostCode = txtPostCode.Text.Trim();
            m_Order.PolicyStartDate = dpPolicyStart.Date;

            // The premium page gets the same order instance, now filled from this form.
            Navigation.PushModalAsync(new frmInsuranceVehiclePremium(m_Order), true);
        }

        bool ValidateInput()
        {
            bool bPass = true;

            // Clears earlier error highlights so that only fields failing this run stay marked.
            cboModel.ResetBackgroundColor();
            cboYearMake.ResetBackgroundColor();
            txtPostCode.ResetBackgroundColor();
            txtMarketValue.ResetBackgroundColor();
            dpPolicyStart.ResetBackgroundColor();
            txtChassisNumber.ResetBackgroundColor();
            txtEngineNumber.ResetBackgroundColor();
            txtCC.ResetBackgroundColor();

            // Every check runs even after one fails, so all bad fields are marked and each raises
            // its own alert.
            if (cboModel.IsVisible && cboModel.SelectedItem == null)
            {
                cboModel.Error();
                DisplayAlert(Title, "Please select vehicle model", LanguageController.OK);
                bPass = false;
            }

            if (txtModel.IsVisible && txtModel.Text.Trim().Length <= 0)
            {
                txtModel.Error();
                DisplayAlert(Title, "Please enter vehicle model", LanguageController.OK);
                bPass = false;
            }

            if (cboYearMake.SelectedItem == null)
            {
                cboYearMake.Error();
                DisplayAlert(Title, "Please select vehicle make year", LanguageController.OK);
                bPass = false;
            }

            int iValue = 0;
            // The postcode must parse as a whole number, e.g. "12345". An empty box fails.
            if (!int.TryParse(txtPostCode.Text, out iValue))
            {
                txtPostCode.Error();
                DisplayAlert(Title, "Please enter valid postcode", LanguageController.OK);
                bPass = false;
            }

            decimal dbValue = 0.0m;
            // If parsing fails, dbValue stays 0, so "abc" raises only this alert and not the
            // negative-value one. "-5" parses and fails the next check instead.
            if (!decimal.TryParse(txtMarketValue.Text, out dbValue))
            {
                txtMarketValue.Error();
                DisplayAlert(Title, "Please enter valid market value", LanguageController.OK);
                bPass = false;
            }
            if (dbValue < 0.0m)
            {
                txtMarketValue.Error();
                DisplayAlert(Title, "Please enter positive market value", LanguageController.OK);
                bPass = false;
            }
            if (txtCC.Text.Trim().Length <= 0)
            {
                txtCC.Error();
                DisplayAlert(Title, "Please fill in your vehicle CC", LanguageController.OK);
                bPass = false;
            }
            if (txtChassisNumber.Text.Trim().Length <= 0)
            {
                txtChassisNumber.Error();
                DisplayAlert(Title, "Please fill in your vehicle Chassis Number", LanguageController.OK);
                bPass = false;
            }
            if (txtEngineNumber.Text.Trim().Length <= 0)
            {
                txtEngineNumber.Error();
                DisplayAlert(Title, "Please fill in your vehicle Engine Number", LanguageController.OK);
                bPass = false;
            }
            // The date is checked only while the picker is visible. A date derived from a previous
            // policy's expiry is hidden and not checked.
            if (dpPolicyStart.IsVisible && dpPolicyStart.Date < DateTime.Today)
            {
                dpPolicyStart.Error();
                DisplayAlert(Title, "Policy effective date should be today or future date", LanguageController.OK);
                bPass = false;
            }

            return bPass;
        }

        // To get vehicle make
        // ***********************************************
        void GetVehicleMake()
        {
            m_WebMake = new SSWebServiceInsuranceGetVehicleMake();
            // Each call makes a new service object and attaches handlers to it. Start then runs
            // the request and raises OnStarted and OnCompleted.
            m_WebMake.OnStarted += new SSWebServiceModule.Started(WebMake_OnStarted);
            m_WebMake.OnCompleted += new SSWebServiceModule.Complete(WebMake_OnCompleted);
            m_WebMake.Start();
        }

        void WebMake_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void WebMake_OnCompleted()
        {
            // On failure the brand picker keeps whatever items it had.
            if (m_WebMake.Successful)
            {
                cboBrand.ItemsSource = m_WebMake.Records;
            }
        }
        // ***********************************************

        // To get NCD
        // ***********************************************
        void GetNCD()
        {
            m_WebNCD = new SSWebServiceInsuranceGetNCD(m_Order.VehicleNumber, m_Order.OwnerID);
            m_WebNCD.OnStarted += WebNCD_OnStarted;
            m_WebNCD.OnCompleted += WebNCD_OnCompleted;
            m_WebNCD.Start();
        }

        void WebNCD_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void WebNCD_OnCompleted()
        {
            // Stores the NCD record on the order. cmdSubmit_Clicked later reads its NCDPercent.
            m_Order.NCD = m_WebNCD.NCD;

            // An empty or blank NCD percent is shown as "0%".
            NVNCDPercent.Value = (m_WebNCD.NCD.NCDPercent.Trim().Length <= 0 ? "0" : m_WebNCD.NCD.NCDPercent) + "%";
            txtMarketValue.Text = m_WebNCD.NCD.MarketValue;
            // Picks the brand whose code matches the NCD make code. If none matches, this is null
            // and no brand is selected.
            cboBrand.SelectedItem = GetSelectedMake();
            cboYearMake.SelectedItem = m_WebNCD.NCD.VehicleMakeYear;
            txtCC.Text = m_WebNCD.NCD.VehicleCC;
            txtChassisNumber.Text = m_WebNCD.NCD.VehicleChassisNo;
            txtEngineNumber.Text = m_WebNCD.NCD.VehicleEngineNo;

            // When a previous policy expiry exists, the new policy starts the day after it. For
            // example, an expiry on the 15th gives a start on the 16th. The picker is hidden and
            // the date shown as text such as "2030 Jan 16".
            if (m_WebNCD.NCD.PolicyExpiryDate.Trim().Length > 0)
            {
                dpPolicyStart.IsVisible = false;
                dpPolicyStart.Date = Convert.ToDateTime(m_WebNCD.NCD.PolicyExpiryDate).AddDays(1);
                NVPolicyStart.Value = dpPolicyStart.Date.ToString("yyyy MMM dd");
            }

            // With a known make code, models load for that make and year, and that request's
            // callback closes the progress dialog. Otherwise it is closed here.
            if (m_WebNCD.NCD.VehicleMakeCode.Trim().Length > 0)
            {
                GetVehicleModel(m_WebNCD.NCD.VehicleMakeCode, m_WebNCD.NCD.VehicleMakeYear);
            }
            else
            {
                ProgressDialog.Hide();
            }
            CheckPolicyDate();
        }

        SSInsuranceVehicleMake GetSelectedMake()
        {
            SSInsuranceVehicleMake SelectedMake = null;

            // Compares brand codes ignoring case and returns the first match, or null when nothing
            // matches.
            for (int iIndex = 0; iIndex < m_WebMake.Records.Count; iIndex++)
                if (string.Compare(m_WebMake.Records[iIndex].BrandCode, m_WebNCD.NCD.VehicleMakeCode, true) == 0)
                {
                    SelectedMake = m_WebMake.Records[iIndex];
                    break;
                }

            return SelectedMake;
        }
        // ***********************************************

        // To get vehicle model
        // ***********************************************
        void GetVehicleModel(string StrMakeCode, string StrMakeYear)
        {
            // Replaces the previous model request object. Both the brand/year handlers and the NCD
            // callback come through here.
            m_WebModel = new SSWebServiceInsuranceGetVehicleModel(StrMakeCode, StrMakeYear);
            m_WebModel.OnStarted += WebModel_OnStarted;
            m_WebModel.OnCompleted += WebModel_OnCompleted;
            m_WebModel.Start();
        }

        void WebModel_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        void WebModel_OnCompleted()
        {
            // On success the picker lists the models and preselects the NCD model code if one
            // matches. On failure the picker is hidden and the model must be typed.
            if (m_WebModel.Successful)
            {
                cboModel.IsVisible = true;
                cboModel.ItemsSource = m_WebModel.Records;
                cboModel.SelectedItem = GetSelectedModel();
            }
            else
            {
                cboModel.IsVisible = false;
            }

            // Exactly one of picker or free-text box is left visible here.
            // cboModel_SelectedIndexChanged can still show the text box next to the picker for
            // "Other".
            txtModel.IsVisible = !cboModel.IsVisible;
            ProgressDialog.Hide();
        }

        SSInsuranceVehicleModel GetSelectedModel()
        {
            SSInsuranceVehicleModel SelectedModel = null;

            // Matches against the NCD record's model code, ignoring case, so a model change by the
            // user keeps the prefilled choice only if it is in the new list.
            for (int iIndex = 0; iIndex < m_WebModel.Records.Count; iIndex++)
                if (string.Compare(m_WebModel.Records[iIndex].Code, m_WebNCD.NCD.VehicleModelCode, true) == 0)
                {
                    SelectedModel = m_WebModel.Records[iIndex];
                    break;
                }

            return SelectedModel;
        }
        // ***********************************************

        void CheckPolicyDate()
        {
            // With no previous expiry, the start date defaults to today and the user can pick it,
            // subject to the today-or-later check.
            if (m_WebNCD.NCD.PolicyExpiryDate.Trim().Length <= 0)
            {
                dpPolicyStart.Date = DateTime.Today;
                dpPolicyStart.IsVisible = true;
            }
        }
    }
}
