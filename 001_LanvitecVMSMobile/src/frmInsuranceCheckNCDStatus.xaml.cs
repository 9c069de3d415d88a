/*
 * Shows the no-claim-discount details for the vehicle on an insurance order. Each time the page
 * appears, it builds a new web request from the order's vehicle number and owner ID, hooks its
 * start and completion events, and starts it. The start event shows a progress dialog. Completion
 * hides the dialog, then either alerts on failure or fills the fields from the returned record.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmInsuranceCheckNCDStatus : SSContentPage
	{

		private SSInsuranceOrder m_Order;
		private SSWebServiceInsuranceGetNCD m_web;
		public frmInsuranceCheckNCDStatus (SSInsuranceOrder order)
		{
			m_Order = order;
			InitializeComponent ();

		}
        protected override void OnAppearing() 
		{
			base.OnAppearing();
			// This runs on every appearance, so returning to the page issues a fresh request and
			// replaces m_web.
			GetNCD();
		}
		void cmdBack_Clicked(object sender, EventArgs e)
		{
			this.Navigation.PopAsync(true);
		}
        private void GetNCD() 
		{
			
			string id = m_Order.OwnerID;
			string vehicle = m_Order.VehicleNumber;

			m_web = new SSWebServiceInsuranceGetNCD(vehicle,id);
			m_web.OnStarted += web_OnStarted;
			m_web.OnCompleted += web_OnCompleted;
			m_web.Start();

		}
        void web_OnStarted() 
		{
			ProgressDialog.ShowDialog(LanguageController.Loading);
		}
        void web_OnCompleted() 
		{
			ProgressDialog.Hide();

			if (m_web.Successful == false) 
			{
				DisplayAlert("Check NCD","Failed to retrieve NCD Status", LanguageController.OK);
				return;
			}
			// DisplayInfo reads m_web.NCD, so it is only reached after a successful request.
			DisplayInfo();

		}
        private void DisplayInfo() 
		{
			lblVehicleNumber.Text = m_web.NCD.VehicleRegistrationNo.ToUpper();



			// Empty fields show "-" instead of a blank, and NCDPercent "25" would show as "25 %".
			NVModel.Value = (m_web.NCD.VehicleModel.Length > 0) ? m_web.NCD.VehicleModel : "-";
			NVMakeYear.Value = (m_web.NCD.VehicleMakeYear.Length > 0) ? m_web.NCD.VehicleMakeYear : "-";
			NVCC.Value = (m_web.NCD.VehicleCC.Length > 0) ? m_web.NCD.VehicleCC : "-";
            NVPolicyEffective.Value = (m_web.NCD.PolicyEffectiveDate.Length > 0) ? m_web.NCD.PolicyEffectiveDate : "-";
			NVPolicyExpiry.Value = (m_web.NCD.PolicyExpiryDate.Length > 0) ? m_web.NCD.PolicyExpiryDate : "-";
			NVNCDPercentage.Value = (m_web.NCD.NCDPercent.Length > 0) ? m_web.NCD.NCDPercent + " %" : "-";
			NVChassisNumber.Value = (m_web.NCD.VehicleChassisNo.Length > 0) ? m_web.NCD.VehicleChassisNo : "-";
			NVEngineNumber.Value = (m_web.NCD.VehicleEngineNo.Length > 0) ? m_web.NCD.VehicleEngineNo : "-";

			decimal value = 0;
			// If parsing fails, value stays 0, so a non-empty unparsable MarketValue displays as
			// "RM " followed by zero.
			decimal.TryParse(m_web.NCD.MarketValue, out value);

			NVMarketValue.Value = (m_web.NCD.MarketValue.Length > 0) ? "RM " + value.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT) : "-";
	

		}


	}
}
