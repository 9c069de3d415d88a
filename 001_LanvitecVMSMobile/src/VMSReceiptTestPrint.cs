/*
 * Minimal receipt for checking the chosen printer. It goes through VMSReceipt.Render like the
 * others, so the printer check, header and footer apply, and its content is just a title and the
 * current date and time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
	public class VMSReceiptTestPrint : VMSReceipt
	{
		public VMSReceiptTestPrint()
		{
		}

		public override void PrintContent()
		{
			PrintTitle();
		}

		#region private methods

		private void PrintTitle()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			WriteLine("Test Print");
			NewLine();
			CommandFontTypeReset();
			CommandAlignment(Alignment.Center);
			WriteLine("This is the test print");
			WriteLine("@ " + DateTime.Now.ToString(SSFormat.FORMAT_DATETIME));
			NewLine();
			NewLine();
		}
		#endregion
	}
}
