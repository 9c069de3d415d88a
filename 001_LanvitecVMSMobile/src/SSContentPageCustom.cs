/*
 * Adds a top-up chooser to pages. An action sheet offers bank-in, the configured payment gateway
 * and DuitNow QR, and the choice opens the matching modal form. Both gateway labels open the same
 * frmBankInGateway. Exceptions are shown as an alert titled with the page title.
 */
using System;

using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
	public abstract class SSContentPageCustom : SSContentPage
	{
		private string Gateway
		{
			get
			{
				// The comparison ignores case, so "eghl" selects eGHL. Any other value, including
				// empty, shows iPay88.
				if (string.Compare(SSGlobal.PaymentGateway, "EGHL", true) == 0)
				{
					return m_StrEGHL;
				}

				return m_StrIpay88;
			}
		}

		public const string m_StrIpay88 = "iPay88";
		protected const string m_StrEGHL = "eGHL";
		protected const string m_StrBankIn = "Bank-In";
		public const string m_StrDuitDown = "DuitNow QR";

		public SSContentPageCustom() : base()
		{
		}

		protected async void TopupActionSheet()
		{
			try
			{
				// Choosing Cancel returns text that matches no option, so nothing opens.
				string StrAction = await this.DisplayActionSheet("Select Topup Method", LanguageController.Cancel, null, m_StrBankIn, this.Gateway, m_StrDuitDown);

				if (StrAction == m_StrIpay88)
				{
					this.DisplayGateway();
					return;
				}
				else if (StrAction == m_StrEGHL)
				{
					this.DisplayGateway();
					return;
				}
				else if (StrAction == m_StrBankIn)
				{
					this.DisplayBankIn();
					return;
				}
				else if (StrAction == m_StrDuitDown)
				{
                    this.DisplayDuitNow();
					return;
				}
			}
			catch (Exception exc)
			{
				await this.DisplayAlert(this.Title, exc.Message, LanguageController.OK);
			}
		}

		protected void DisplayBankIn()
		{
			// This push alone passes false, so it appears without animation. None of these pushes
			// are awaited.
			this.Navigation.PushModalAsync(new frmBankIn(), false);
		}

		protected void DisplayGateway()
		{
			this.Navigation.PushModalAsync(new frmBankInGateway());
		}

		protected void DisplayMBB()
		{
			this.Navigation.PushModalAsync(new frmJomPay(null, BankInChannel.Maybank));
		}

		protected void DisplayDuitNow()
		{
			this.Navigation.PushModalAsync(new frmJomPay(null, BankInChannel.DuitNow));
        }
    }
}
