/*
 * Common frame for printable receipts. The constructor picks up the saved Bluetooth printer name.
 * Render then writes the printer start-up bytes, a header with the logo and company name, the
 * subclass content and a thank-you footer, in that order, into the byte buffer inherited from
 * VMSReceiptBase.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class VMSReceipt : VMSReceiptBase
    {
		public VMSReceipt()
		{
			DeviceName = SSSetting.ReadSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE, "");
		}

        public override void Render()
        {
			// Stops before any byte is written when no printer has been chosen, so no partial
			// receipt is built.
			if (DeviceName.Trim().Length <= 0)
				throw new Exception("Printer is not setup. Please go to app setup to select printer.");
			InitializePrinter();
			PrintHeader();
			PrintContent();
			printFooter();
		}

		public override void PrintContent()
		{
		}

		#region protected methods

		/// <summary>
		/// No-op hook; only subclasses that override it print a QR code, and they do so from their
		/// own content.
		/// </summary>
		protected virtual void PrintQRChecker()
		{
		}

		#endregion

		#region private methods

		/// <summary>
		/// This fixed sequence is written first so it precedes all later text and commands.
		/// </summary>
		private void InitializePrinter()
		{
			WriteByte(27);
			WriteByte(64);
			WriteByte(10);
			WriteByte(27);
			WriteByte(50);
		}

		private void PrintHeader()
		{
			PrintLogo();
			CommandAlignment(Alignment.Center);
			PrintCompanyName();
			NewLine();
		}

		/// <summary>
		/// Logo bytes are written raw to the printer. Subclasses have their own separate PrintLogo
		/// methods, which add a per-record logo inside the content.
		/// </summary>
		private void PrintLogo()
		{
			if (!SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO)
				return;
			WriteByte(SSGlobal.SSResource.LogoPandaByte, SSGlobal.SSResource.LogoPandaByte.Length);
		}

		private void PrintCompanyName()
		{
			WriteLine(SSGlobal.CompanyName);
		}

		/// <summary>
		/// The announcement prints only when the footer setting is on and the text is non-empty;
		/// trailing blank lines end the receipt.
		/// </summary>
		private void printFooter()
		{
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Center);
			WriteString("Thank you very much!");
			if (SSSetting.SETTING_RECEIPT_SHOULD_PRINT_FOOTER && SSGlobal.ReceiptAnnouncement.Length > 0)
			{
				NewLine();
				NewLine();
				WriteString(SSGlobal.ReceiptAnnouncement);
			}
			NewLine();
			NewLine();
			NewLine();
			NewLine();
		}

		#endregion
	}
}
