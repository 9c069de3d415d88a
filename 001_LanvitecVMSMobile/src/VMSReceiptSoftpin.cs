/*
 * Softpin voucher receipt built from one SSSoftpin record. After VMSReceipt's header it prints the
 * title and order details, a per-product logo, the product name, the PIN and serial with expiry,
 * an optional bonus PIN, instructions, a no-refund notice and a helpline. PIN, Serial,
 * PrintAdditionalInfo and PrintInstruction are virtual, so product-specific subclasses can change
 * what is shown without touching the order fixed in PrintContent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
	public class VMSReceiptSoftpin : VMSReceipt
	{
		protected SSSoftpin m_Record;

		/// <summary>
		/// Subclasses may swap which record field is printed as the PIN.
		/// </summary>
		protected virtual string PIN { get { return m_Record.Pin; } }

		protected virtual string Serial { get { return m_Record.Serial; } }

		public VMSReceiptSoftpin(SSSoftpin record)
		{
			m_Record = record;
		}

		public override void PrintContent()
		{
			PrintTitle();
			PrintLogo();
			PrintPayeeName();
			PrintReference();
			PrintBonusPin();
			PrintInstruction();
			PrintNoRefund();
			PrintHelpline();
		}

		#region private methods

		private void PrintTitle()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine("Softpin");
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			WriteLine("  Date  : " + m_Record.OrderDateOnlyDate);
			WriteLine("  Time  : " + m_Record.OrderDateOnlyTime);
			WriteLine("  Agent : " + m_Record.DealerNumber);
		}

		private void PrintLogo()
		{
			if (!SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO)
				return;
			try
			{
				NewLine();
				// Logo bytes come from a setting keyed by the lower-cased record code with
				// ".data"; any failure leaves the logo out.
				byte[] image = SSSetting.ReadSettingInByte(m_Record.Code.ToLower(), ".data");
				WriteByte(image, image.Length);
			}
			catch
			{
			}
		}

		private void PrintPayeeName()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine(m_Record.OperatorName + " " + m_Record.Name);
		}

		private void PrintReference()
		{
			CommandFontTypeReset();
			NewLine();
			CommandBold(true);
			CommandDoubleHeight(true);
			CommandUnderline(true);
			CommandAlignment(Alignment.Center);
			// The PIN prints centered, bold, double height and underlined, in groups of four.
			WriteLine(PrintCodeIn4(PIN));
			PrintBarcode();
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			WriteLine(" Expiry : " + m_Record.Expiry.ToString(SSFormat.FORMAT_DATE));
			WriteLine(" Serial : " + Serial);
			// Runs after the serial line, in normal font and left alignment, so subclass extras
			// start from that state.
			PrintAdditionalInfo();
			NewLine();
		}

		protected virtual void PrintAdditionalInfo()
		{
		}

		/// <summary>
		/// Skipped when the bonus PIN is blank after trimming. Otherwise its heading, name and
		/// grouped PIN print large and centered, and its serial prints normal and left-aligned.
		/// </summary>
		private void PrintBonusPin()
		{
			if (m_Record.Pin2.Trim().Length <= 0)
				return;
			NewLine();
			CommandBold(true);
			CommandDoubleHeight(true);
			CommandAlignment(Alignment.Center);
			WriteLine("BONUS !!");
			WriteLine(m_Record.Name2);
			CommandUnderline(true);
			WriteLine(PrintCodeIn4(m_Record.Pin2));
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			WriteLine(" Serial : " + m_Record.Serial2);
			NewLine();
		}

		private void PrintAmount()
		{
			CommandAlignment(Alignment.Center);
			WriteText("Amount: ");
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine(m_Record.Amount.ToString());
			NewLine();
		}

		protected virtual void PrintInstruction()
		{
			// The divider always prints and leaves alignment centered, so the instructions,
			// no-refund notice and helpline below all print centered.
			WriteHorizontalLine();
			if (m_Record.Instruction.Trim().Length > 0)
			{
				NewLine();
				CommandBold(true);
				WriteLine("Top-Up Instructions");
				CommandBold(false);
				WriteLine(m_Record.Instruction);
			}
		}

		private void PrintNoRefund()
		{
			NewLine();
			WriteLine("Voucher is not refundable");
			WriteLine("or exchangeable");
		}

		/// <summary>
		/// Writes only a line break when the helpline is blank. Otherwise the label prints normal
		/// and the trimmed number bold.
		/// </summary>
		private void PrintHelpline()
		{
			NewLine();
			if (m_Record.Helpline.Trim().Length > 0)
			{
				WriteText("Helpline : ");
				CommandBold(true);
				WriteLine(m_Record.Helpline.Trim());
				CommandBold(false);
			}
		}

		/// <summary>
		/// Joins four-character chunks with single spaces and no trailing space. Example:
		/// "1234567890" gives "1234 5678 90", "12345678" gives "1234 5678", and "" gives "".
		/// </summary>
		private string PrintCodeIn4(string Code)
		{
			string StrResult = "";
			int intJoin = 4;
			int position = 0;
			while (position < Code.Length)
			{
				string value = Code.Substring(position);
				if (value.Length > intJoin)
					value = value.Substring(0, intJoin);
				StrResult += value;
				position += intJoin;
				if (position < Code.Length)
					StrResult += " ";
			}
			return StrResult;
		}

        private void PrintBarcode()
        {
        }

		#endregion
	}
}
