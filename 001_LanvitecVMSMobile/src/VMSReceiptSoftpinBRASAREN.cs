/*
 * Softpin receipt variant that prints the record's Serial as the PIN and its Pin as the serial. It
 * also adds a booking link after the serial line and prints a booking QR code after the
 * instructions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
	public class VMSReceiptSoftpinBRASAREN : VMSReceiptSoftpin
	{
		// Here, it uses the value from Serial as PIN and vice versa
		protected override string PIN { get { return m_Record.Serial; } }

		// Here, it uses the value from PIN as Serial and vice versa
		protected override string Serial { get { return m_Record.Pin; } }

		public VMSReceiptSoftpinBRASAREN(SSSoftpin softpin) : base(softpin)
		{
		}

		/// <summary>
		/// Adds a centered bold heading and then the booking link in normal weight, inside
		/// PrintReference.
		/// </summary>
		protected override void PrintAdditionalInfo()
		{
			base.PrintAdditionalInfo();
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			NewLine();
			WriteLine("Booking URL");
			CommandBold(false);
			WriteLine("https://booking.example/payhub");
		}

		protected override void PrintInstruction()
		{
			base.PrintInstruction();
			PrintQRChecker();
		}

		/// <summary>
		/// Not gated by the QR setting used by the bill receipt, so the QR prints whenever
		/// generation succeeds. On any error only the line break is written.
		/// </summary>
		protected override void PrintQRChecker()
		{
			try
			{
				string src = "https://booking.example/payhub/";
				byte[] byteImage = DependencyService.Get<VMSInterfaceQRCode>().GetQRPrinterImage(BarcodeFormat.QR, src, new Size(200, 200), 100).ToArray();
				WriteByte(byteImage, byteImage.Length);
				CommandAlignment(Alignment.Center);
				CommandBold(true);
				WriteText("Scan QR to book!");
				CommandBold(false);
			}
			catch (Exception)
			{
			}
			NewLine();
		}
	}
}
