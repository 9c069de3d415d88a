/*
 * Bill payment receipt built from one SSBillPaymentHistory record. After VMSReceipt's header it
 * prints a title with date, time, agent and reference, the payee's stored logo, the payee name,
 * the account references, the amount and an optional status-check QR code. Font and alignment
 * carry over between the private steps, so each step relies on what the one before left set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public class VMSReceiptBill : VMSReceipt
    {
        private SSBillPaymentHistory m_Record;

        public VMSReceiptBill(SSBillPaymentHistory record)
        {
            m_Record = record;
        }

        public override void PrintContent()
        {
            PrintTitle();
            PrintLogo();
            PrintPayeeName();
            PrintReference();
            PrintAmount();
            PrintQRChecker();
        }

		#region private methods

		/// <summary>
		/// The title prints centered, bold and double height, then the font is reset so the detail
		/// lines print normal and left-aligned.
		/// </summary>
		private void PrintTitle()
		{
            CommandAlignment(Alignment.Center);
            CommandBold(true);
            CommandDoubleHeight(true);
            WriteLine("Bill Payment");
            NewLine();
            CommandFontTypeReset();
            CommandAlignment(Alignment.Near);
            WriteLine("    Date  : " + m_Record.Date);
            WriteLine("    Time  : " + m_Record.TimeOnly);
            WriteLine("    Agent : " + m_Record.DealerNumber);
            WriteLine("    Ref   : " + m_Record.Reference);
		}

		/// <summary>
		/// Hides VMSReceipt's resource logo. This one is a per-payee image read from a setting
		/// keyed by the lower-cased payee code with ".data". Any failure skips the logo so the rest
		/// still prints.
		/// </summary>
		private void PrintLogo()
		{
			if (!SSSetting.SETTING_RECEIPT_SHOULD_PRINT_LOGO)
				return;
            try
            {
                NewLine();
                byte[] image = SSSetting.ReadSettingInByte(m_Record.PayeeCode.ToLower(), ".data");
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
			// Bold stays on after this line, so the reference lines below also print bold.
			WriteLine(m_Record.PayeeName);
		}

		private void PrintReference()
		{
			NewLine();
			CommandAlignment(Alignment.Near);
			WriteLine("   Ref 1 : " + m_Record.Reference1);
			// Reference 1 always prints; references 2 to 4 print only when they are not blank
			// after trimming.
			if (m_Record.Reference2.Trim().Length > 0)
				WriteLine("   Ref 2 : " + m_Record.Reference2);
			if (m_Record.Reference3.Trim().Length > 0)
				WriteLine("   Ref 3 : " + m_Record.Reference3);
			if (m_Record.Reference4.Trim().Length > 0)
				WriteLine("   Ref 4 : " + m_Record.Reference4);
			NewLine();
		}

		private void PrintAmount()
		{
			CommandAlignment(Alignment.Center);
			// The label prints in whatever font is current. Bold and double height are then turned
			// on for the amount and stay on until the footer reset.
			WriteText("Amount: ");
            CommandBold(true);
            CommandDoubleHeight(true);
			WriteLine(m_Record.AmountWithRM);
			NewLine();
		}
        /// <summary>
        /// Runs only when the QR setting is on. The link carries the record's GUID so a scan can
        /// look up this payment.
        /// </summary>
        protected override void PrintQRChecker()
        {
			if (!SSSetting.SETTING_RECEIPT_SHOULD_PRINT_QRCODE)
				return;
            try
            {
                string StrBillGUID = m_Record.GUID;
                string url = "https://www.vms-portal.example/vms/integration/callback_checkstatus.aspx?type=BILL&id=" + StrBillGUID;
				// The image comes from a platform QR service. Any error skips both the image and
				// the caption, but the closing line break is still written.
				byte[] byteImage = DependencyService.Get<VMSInterfaceQRCode>().GetQRPrinterImage(BarcodeFormat.QR, url, new Size(200, 200), 100).ToArray();
                WriteByte(byteImage, byteImage.Length);
                CommandAlignment(Alignment.Center);
                CommandBold(true);
                WriteText("Scan QR to check status!");
                CommandBold(false);
            }
            catch(Exception)
            {
            }
            NewLine();
        }

		#endregion
	}
}
