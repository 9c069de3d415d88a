/*
 * Collects an owner ID and a vehicle number, checks that both are filled in, stores them on an
 * insurance order and opens the next page chosen by the module number given to the constructor.
 * Module 0 opens the NCD check page, 1 opens the vehicle model page, 2 opens the third-party
 * estimate page, and any other value opens nothing. The order is recreated each time the page
 * appears, so entries from an earlier visit are dropped.
 */
using Plugin.Media.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceVehicleID : SSContentPage
    {
        int m_IntModule = 0;
        SSInsuranceOrder m_Order = new SSInsuranceOrder();

        public frmInsuranceVehicleID(int IntModule)
        {
            m_IntModule = IntModule;
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_Order = new SSInsuranceOrder();
        }

        void cmdCancel_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        void cmdSubmit_Clicked(object sender, System.EventArgs e)
        {

            if (this.FormAppeared == false) return;
            // The ID is trimmed and uppercased, but the vehicle number is only uppercased, so "
            // ab12 " is stored as " AB12 ".
            string strID = this.txtID.Text.Trim().ToUpper();
            string strVehicleNumber = this.txtVehicleNumber.Text.ToUpper();

            // The vehicle number is checked first, so when both fields are empty only its alert
            // shows.
            if (strVehicleNumber.Trim().Length <= 0)
            {
                this.txtVehicleNumber.Error();
                this.DisplayAlert(this.Title, "Please enter your vehicle number", LanguageController.OK);
                return;
            }

            if (strID.Trim().Length <= 0)
            {
                this.txtID.Error();
                this.DisplayAlert(this.Title, "Please enter your ID", LanguageController.OK);
                return;
            }

            this.m_Order.OwnerID = strID;
            this.m_Order.VehicleNumber = strVehicleNumber;
            if (this.m_IntModule == 0) this.Navigation.PushAsync(new frmInsuranceCheckNCDStatus(this.m_Order), true);
            // Unlike modules 0 and 2, this page is opened modally.
            if (this.m_IntModule == 1) this.Navigation.PushModalAsync(new frmInsuranceVehicleModel(this.m_Order), true);
            if (this.m_IntModule == 2) this.Navigation.PushAsync(new frmInsurance3rdPartyEstimate(this.m_Order), true);
        }
        /// <summary>
        /// Picks the title from the module number, keeping "Vehicle Insurance" for any value other
        /// than 0, 1 or 2.
        /// </summary>
        void DisplayTitle()
        {
            string strTitle = "Vehicle Insurance";
            if (this.m_IntModule == 0) strTitle = "Check NCD";
            if (this.m_IntModule == 1) strTitle = "1st Party Insurance";
            if (this.m_IntModule == 2) strTitle = "3rd Party Insurance";
            this.Title = strTitle;
        }
    }
}
