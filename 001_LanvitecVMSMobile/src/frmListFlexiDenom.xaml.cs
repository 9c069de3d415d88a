/*
 * Lists an operator's denominations, filtered by the operator type, and submits a topup for the
 * chosen one. The constructor fills Items from the operator's denoms, sets the title and terms
 * text, and shows the advertisement carousel when there are advertisements. For Flexi and
 * International types, tapping a row opens an action sheet for that denom. Other types open a
 * softpin form instead. Submitting validates the inputs, asks for confirmation (with a PIN prompt
 * when one is set), then starts a web request whose completion handler returns to the menu page
 * and opens the topup history. SelectedDenom reads the list's current selection, so the sheet and
 * the submit path depend on that row staying selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmListFlexiDenom : SSContentPage
	{
		/// <summary>
		/// Filled once by GetOperatorList and bound as the list's item source.
		/// </summary>
		public ObservableCollection<SSOperatorDenom> Items = new ObservableCollection<SSOperatorDenom>();
		/// <summary>
		/// Stays empty unless the confirmation prompt collects a PIN. It is passed to the topup
		/// request either way.
		/// </summary>
		private string m_StrPIN = "";

		private OperatorType m_OperatorType;
		private SSOperator m_ops;
		private SSWebServiceSubmitTopup m_Topup;

		public frmListFlexiDenom(SSOperator ops, OperatorType type)
		{
			InitializeComponent();

			m_OperatorType = type;
			m_ops = ops;

			GetOperatorList();

			ChangeTitle();

			CheckAdvertisement();
		}

		private void ChangeTitle()
		{
			viewTop.Title = m_ops.Name;
			lblTNC.Text = m_ops.SoftpinTNC;
		}

		protected override bool OnBackButtonPressed()
		{
			// While the action sheet is open, Back only closes it and returns true so the page
			// stays.
			if (sheetAction.IsVisible)
			{
				sheetAction.Close();

				return true;
			}
			else
			{
				return base.OnBackButtonPressed();
			}
		}

		private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
			{
				return;
			}

			SSOperatorDenom selectedDenom = (SSOperatorDenom)e.Item;

			// These types leave the row selected, because DisplayProduct and SubmitTopup read
			// SelectedDenom from the list. Other types clear the selection after the softpin form
			// is pushed, so the same row can be tapped again.
			if (m_OperatorType == OperatorType.Flexi || m_OperatorType == OperatorType.International)
			{
				DisplayProduct();
			}
			else
			{
				await this.Navigation.PushModalAsync(new frmSoftpinForm(selectedDenom));

				((ListView)sender).SelectedItem = null;
			}
		}

		private void GetOperatorList()
		{
			// Softpin keeps only IsSoftpin denoms, and Flexi and International keep only IsFlexi
			// ones. Any other type keeps every denom. The original order is kept.
			for (int i = 0; i < m_ops.Denoms.Count; i++)
			{
				SSOperatorDenom denom = m_ops.Denoms[i];
				if (m_OperatorType == OperatorType.Softpin && !denom.IsSoftpin)
				{
					continue;
				}

				if ((m_OperatorType == OperatorType.Flexi || m_OperatorType == OperatorType.International) && !denom.IsFlexi)
				{
					continue;
				}

				Items.Add(denom);
			}

			listOperator.ItemsSource = Items;
		}

		private void CheckAdvertisement()
		{
			if (m_ops.Advertisements.Count <= 0)
			{
				return;
			}

			caro.IsVisible = true;
			caro.ItemsSource = m_ops.Advertisements;
		}

		/// <summary>
		/// Cast of the list's current selection, which is null when no row is selected.
		/// </summary>
		private SSOperatorDenom SelectedDenom => (SSOperatorDenom)listOperator.SelectedItem;

		private void DisplayProduct()
		{
			imgLogo.Source = SelectedDenom.Image;
			lblCompany.Text = SelectedDenom.OperatorName;

			lblName.Text = SelectedDenom.Name;

			// Amount is shown only for other-amount or payment denoms. This visibility later
			// decides whether ValidateInput checks the amount and whether SubmitTopup sends it.
			txtAmount.IsVisible = ((SelectedDenom.IsOtherAmount || SelectedDenom.IsPayment));

			txtExtraReference.IsVisible = false;

			if (SelectedDenom.ExtraReference.Trim().Length > 0)
			{
				txtExtraReference.IsVisible = true;
				// The trimmed placeholder also names the field in the validation message when it
				// is left empty.
				txtExtraReference.Placeholder = SelectedDenom.ExtraReference.Trim();
			}

			// The keyboard is only ever switched to Default here and is never set back.
			if (m_ops.IsAlphaNumeric)
			{
				txtNumber.Keyboard = Keyboard.Default;
			}

			sheetAction.Show();
		}

		public async void cmdSubmit_Clicked(object sender, EventArgs e)
		{
			if (!ValidateInput())
			{
				return;
			}

			bool ok = false;

			if (SSGlobal.HasPIN)
			{
				m_StrPIN = await DisplayPromptAsync("Topup", "Are you sure you want to topup " + GetDisplayNameForMessage() + " to " + txtNumber.Text.Trim(), "Yes", "No", "Enter PIN", 6, Keyboard.Numeric);

				// A null result means the user chose No. A Yes with a PIN of any length other than
				// 6, such as "1234", shows an alert and stops.
				ok = (m_StrPIN != null);

				if (ok)
				{
					if((m_StrPIN ?? "").Length != 6)
					{
						await DisplayAlert("Topup", "PIN must be 6 digits", "OK");
						return;
					}
				}
			}
			else
			{
				ok = await DisplayAlert("Topup", "Are you sure you want to topup " + GetDisplayNameForMessage() + " to " + txtNumber.Text.Trim(), "Yes", "No");
			}

			if (!ok)
			{
				return;
			}

			SubmitTopup();
		}

		protected void Amount_Changed(object sender, EventArgs e)
		{
			// Cuts the text at the first dot, so "12.50" becomes "12".
			if (txtAmount.Text.IndexOf('.') >= 0)
			{
				txtAmount.Text = txtAmount.Text.Substring(0, txtAmount.Text.IndexOf('.'));
				DisplayAlert("Topup", "Please do not enter decimal point (.)", LanguageController.OK);
			}
		}

		private bool ValidateInput()
		{
			txtNumber.ResetBackgroundColor();

			string strNumber = txtNumber.Text;
			string strAmount = txtAmount.Text;

			// An empty amount counts as "0", which fails the minimum check when the amount field
			// is shown.
			if (strAmount == null)
				strAmount = "0";

			if (strNumber == null || strNumber.Trim().Length <= 0)
			{
				DisplayAlert("Topup", "Please enter topup number", LanguageController.OK);
				txtNumber.Error();

				return false;
			}

			if (txtAmount.IsVisible)
			{
				try
				{
					// "4" is rejected and "5" passes. A conversion failure falls into the catch
					// and is reported as an invalid amount.
					if (VMSConvert.ConvertToDecimal(strAmount) < 5)
					{
						DisplayAlert("Topup", "Miniumum amount is RM 5", LanguageController.OK);

						return false;
					}
				}
				catch
				{
					DisplayAlert("Topup", "Invalid amount", LanguageController.OK);

					return false;
				}
			}

			if (txtExtraReference.IsVisible)
			{
				string extraReference = txtExtraReference.Text == null ? "" : txtExtraReference.Text.Trim();

				if (extraReference.Length <= 0)
				{
					DisplayAlert("Topup", "Please enter " + txtExtraReference.Placeholder, LanguageController.OK);

					return false;
				}
			}

			return true;
		}

		private void SubmitTopup()
		{
			string number = txtNumber.Text.Trim();
			string code = SelectedDenom.Code;
			string strAmount = txtAmount.IsVisible ? txtAmount.Text : null;
			string refer = txtExtraReference.Text == null ? "" : txtExtraReference.Text.Trim();

			// A hidden amount is sent as 0.
			if (strAmount == null)
				strAmount = "0";

			decimal amount = VMSConvert.ConvertToDecimal(strAmount);

			m_Topup = new SSWebServiceSubmitTopup(number, code, amount, refer, m_StrPIN);
			m_Topup.OnCompleted += new SSWebServiceModule.Complete(Topup_OnCompleted);
			m_Topup.OnStarted += new SSWebServiceModule.Started(Topup_OnStarted);
			m_Topup.Start();
		}

		private void Topup_OnStarted()
		{
			ProgressDialog.ShowDialog(LanguageController.Loading);

			// Blocks repeat submits while the request runs. It is re-enabled on completion
			// whatever the result.
			cmdSubmit.IsEnabled = false;
		}

		private void Topup_OnCompleted()
		{
			ProgressDialog.Hide();

			cmdSubmit.IsEnabled = true;

			if (!m_Topup.Successful)
			{
				DisplayAlert("Topup", m_Topup.Status, LanguageController.OK);
				return;
			}

			DisplayAlert("Topup", "Successfully submitted", LanguageController.OK);

			// On success, modal pages are popped back to the menu page. History then opens as
			// International if the denom's operator is IDD, otherwise as Flexi.
			SSNavigationPage.PopModalPageToPage(Navigation, p => p == SSGlobal.MenuPage);

			var history = new frmTopupHistory(SelectedDenom.Operator.IsIDD ? OperatorType.International : OperatorType.Flexi);

			Navigation.PushModalAsync(history, false);
		}

		private string GetDisplayNameForMessage()
		{
			// Amount-based denoms are described by the typed amount, e.g. "RM10". Others are
			// described by their name.
			if ((SelectedDenom.IsPayment || SelectedDenom.IsOtherAmount))
			{
				return "RM" + txtAmount.Text.Trim();
			}
			else
			{
				return SelectedDenom.Name;
			}
		}
	}
}
