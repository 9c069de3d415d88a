/*
 * Confirms with the user, then sends the entered name and mobile through
 * SSWebServiceSubmitLoanBravalor. Its start and completion events show and hide a progress dialog.
 * Completion reads the result from the same m_Web field to show the status or close the modal.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmLoanForm : SSContentPage
	{
		/// <summary>
		/// A new instance is made on each submit, and Web_OnCompleted reads this field, so it must
		/// not be replaced before completion fires.
		/// </summary>
		SSWebServiceSubmitLoanBravalor m_Web;

		public frmLoanForm ()
		{
			InitializeComponent ();
		}

	   async private void cmdBottom_OnCancel(object sender, EventArgs e)
		{
			// DisplayAlert returns true only for the OK button, so the page closes only on
			// confirmation.
			if(await DisplayAlert(Title, "Are you sure you want to cancel?", LanguageController.OK, LanguageController.Cancel))
			{
				 await Navigation.PopModalAsync();
			}
		}
	   async private void cmdBottom_OnSubmit(object sender, EventArgs e)
		{
			if(await DisplayAlert(Title, "Are you sure you want to submit this order?", LanguageController.OK, LanguageController.Cancel))
			{
				SubmitOrder();
			}
		}

		private void SubmitOrder()
		{
			string pName = txtName.Text;
			string pMobile = txtMobile.Text;

			m_Web = new SSWebServiceSubmitLoanBravalor(pName, pMobile);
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

			// On failure the page stays open with its entries kept, so the user can submit again.
			if(!m_Web.Successful)
			{
				DisplayAlert(Title, m_Web.Status, LanguageController.OK);
				return;
			}

			DisplayAlert(Title, "Successful Submitted", LanguageController.OK);

			Navigation.PopModalAsync();
		}
	}
}
