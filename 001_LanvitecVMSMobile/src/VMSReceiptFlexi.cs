/*
 * Flexi top-up receipt built from one SSTopupHistory record. After VMSReceipt's header it prints a
 * title with date, time and agent, a per-product logo, the product name and number, the amount and
 * a no-refund notice. Font state carries from step to step; the title and no-refund steps reset
 * it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
	public class VMSReceiptFlexi : VMSReceipt
	{
		private SSTopupHistory m_Record;

		public VMSReceiptFlexi(SSTopupHistory record)
		{
			m_Record = record;
		}

		public override void PrintContent()
		{
			PrintTitle();
			PrintLogo();
			PrintPayeeName();
			PrintAmount();
			PrintNoRefund();
		}

		#region private methods

		private void PrintTitle()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine("Flexi Receipt");
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			WriteLine("    Date  : " + m_Record.Date);
			WriteLine("    Time  : " + m_Record.TimeOnly);
			WriteLine("    Agent : " + m_Record.DealerNumber);
		}

		/// <summary>
		/// Reads the logo bytes from a setting keyed by the lower-cased record code with ".data";
		/// any failure just leaves the logo out.
		/// </summary>
		private void PrintLogo()
		{
			if (!SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO)
				return;
			try
			{
				NewLine();
				byte[] image = SSSetting.ReadSettingInByte(m_Record.Code.ToLower(), ".data");
				WriteByte(image, image.Length);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The name and number both print centered, bold and double height.
		/// </summary>
		private void PrintPayeeName()
		{
			NewLine();
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine(m_Record.Name);
			WriteLine(m_Record.Number);
		}

		private void PrintReference()
		{
			CommandFontTypeReset();
			NewLine();
			CommandBold(true);
			CommandDoubleHeight(true);
			CommandUnderline(true);
			CommandAlignment(Alignment.Center);
			WriteLine(m_Record.Amount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT));
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			NewLine();
		}

		private void PrintAmount()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			// The currency amount is skipped when it contains "FLEXI" in any case, so a value such
			// as "Flexi 10" does not print.
			if (!m_Record.AmountWithCurrency.ToUpper().Contains("FLEXI"))
				WriteLine(m_Record.AmountWithCurrency);
			// Local records add an "Amount: RM" line; international ones show only the currency
			// amount above.
			if (!m_Record.IsInternational)
			{
				WriteText("Amount: ");
				WriteLine("RM " + VMSConvert.ConvertToCurrencyString(m_Record.Amount, false));
			}
			NewLine();
		}

		/// <summary>
		/// Resets the font so the notice prints at normal size.
		/// </summary>
		private void PrintNoRefund()
		{
			NewLine();
			CommandFontTypeReset();
			WriteLine("Topup is not refundable");
			WriteLine("or exchangeable");
		}

		#endregion
	}
}
