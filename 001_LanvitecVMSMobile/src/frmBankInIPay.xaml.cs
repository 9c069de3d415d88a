/*
 * A modal page that loads gateway processing fees each time it appears and lets the user submit an
 * "IPAY" bank-in request. GetRecords starts a fee request, and its completion handler fills
 * lstFee. Submit first validates the input, then asks for confirmation, then starts a second
 * request. On success, modal pages are popped back to the account or menu page, and the IPay
 * payment page is pushed with the returned bank-in ID.
 */
using System;
using Lanvitec.VMS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmBankInIPay : SSContentPage
	{
		/// <summary>
		/// Recreated on every appearance; the list height sizing reads its Records count.
		/// </summary>
		SSWebServiceDealerGatewayProcessingFee m_Web;
		SSWebServiceSubmitBankInInfoGateway m_WebBankIn;

		public frmBankInIPay ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Runs on every appearance, so fees reload when the user comes back to this page.
			GetRecords ();
		}

		private void lstFee_BindingContextChanged (object sender, EventArgs e)
		{
			try {
				// Sizes the list to show every row without scrolling, e.g. 3 records at RowHeight
				// 40 gives 120; any exception, such as when m_Web is not yet set, is ignored.
				lstFee.HeightRequest = m_Web.Records.Count * lstFee.RowHeight;
			} catch {
			}
		}

		private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null) return;

			((ListView)sender).SelectedItem = null; //de-select the row
		}

		void chkAgree_Tapped (object sender, EventArgs e)
		{
			chkAgree.IsChecked = !chkAgree.IsChecked;
		}

		async void cmdSubmit_Clicked (object sender, EventArgs e)
		{
			if (!ValidateInput ())
				return;

			// Nothing is submitted unless the user chooses Yes.
			if (!await DisplayAlert (Title, "Are you sure to proceed?", LanguageController.Yes, LanguageController.No))
				return;
			SubmitBankIn ();
		}

		void cmdCancel_Clicked (object sender, EventArgs e)
		{
			Navigation.PopModalAsync ();
		}

		bool ValidateInput ()
		{
			decimal amount = 0;

			// Rules run in order and the first failure shows a single alert; alerts are not
			// awaited.
			if (!decimal.TryParse (txtAmount.Text, out amount)) {
				DisplayAlert (Title, "Please enter valid amount", LanguageController.OK);
				return false;
			}

			if (amount <= 0) {
				DisplayAlert (Title, "Please enter positive amount", LanguageController.OK);
				return false;
			}

			// Email is optional: empty text skips the format check.
			var email = txtEmail.Text.Trim ();

			if ((email.Length > 0) && !SSValidation.IsEmail (email)) {
				DisplayAlert (Title, "Please enter valid email address", LanguageController.OK);
				return false;
			}

			if (!chkAgree.IsChecked) {
				DisplayAlert (Title, "Please agree to Terms and Conditions", LanguageController.OK);
				return false;
			}

			return true;
		}

		void GetRecords ()
		{
			m_Web = new SSWebServiceDealerGatewayProcessingFee ();
			m_Web.OnStarted += Web_OnStarted;
			m_Web.OnCompleted += Web_OnCompleted;
			m_Web.Start ();
		}

		void Web_OnStarted ()
		{
			ProgressDialog.ShowDialog (LanguageController.Loading);
		}

		void Web_OnCompleted ()
		{
			ProgressDialog.Hide ();

			// Cleared before the success check, so a failed load shows no stale fees.
			lstFee.ItemsSource = null;

			if (!m_Web.Successful) {
				DisplayAlert (Title, m_Web.Status, LanguageController.OK);
				return;
			}

			lstFee.ItemsSource = m_Web.Records;
		}

		void SubmitBankIn ()
		{
			m_WebBankIn = new SSWebServiceSubmitBankInInfoGateway ("IPAY", txtAmount.Text.ToDecimal (), txtEmail.Text.Trim (), txtRemark.Text.Trim ());
			m_WebBankIn.OnCompleted += WebBankIn_OnCompleted;
			m_WebBankIn.OnStarted += WebBankIn_OnStarted;
			m_WebBankIn.Start ();
		}

		void WebBankIn_OnStarted ()
		{
			ProgressDialog.ShowDialog (LanguageController.Loading);
		}

		void WebBankIn_OnCompleted ()
		{
			ProgressDialog.Hide ();

			if (!m_WebBankIn.Successful) {
				DisplayAlert (Title, m_WebBankIn.Status, LanguageController.OK);
				return;
			}

			// Removes modal pages until frmAccount or the menu page is reached, then opens payment
			// on top.
			Navigation.PopModalPageToPage (p => p is frmAccount || p == SSGlobal.MenuPage);
			var page = new frmPaymentIPay (m_WebBankIn.Response.BankInID);
			Navigation.PushModalAsync (page);
		}
	}
}
