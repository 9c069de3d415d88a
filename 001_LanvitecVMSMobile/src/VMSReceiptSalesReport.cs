/*
 * Sales report receipt built from one SSSalesReport. After VMSReceipt's header it prints a title
 * with the report type, the dealer, the print time and the date range, bold sales and profit
 * totals, and then one row per operator in a fixed-width table.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
	public class VMSReceiptSalesReport : VMSReceipt
	{
		private SSSalesReport m_Record;

		public VMSReceiptSalesReport(SSSalesReport record)
		{
			m_Record = record;
		}

		public override void PrintContent()
		{
			PrintTitle();
			PrintReportHeader();
			PrintTotal();
			PrintDetail();
		}

		private void PrintTitle()
		{
			CommandAlignment(Alignment.Center);
			CommandBold(true);
			CommandDoubleHeight(true);
			// The report type follows the title on the same line, in parentheses.
			WriteText("Sales Report");
			WriteText(" (" + m_Record.ReportType.ToString() + ")");
			NewLine();
			NewLine();
		}

		private void PrintReportHeader()
		{
			CommandFontTypeReset();
			CommandAlignment(Alignment.Near);
			WriteLine("Dealer    : " + m_Record.Name);
			WriteLine("Print at  : " + DateTime.Now.ToString(SSFormat.FORMAT_DATETIME));
			WriteLine("Date From : " + m_Record.DateFrom.ToString(SSFormat.FORMAT_DATE));
			WriteLine("Date To   : " + m_Record.DateTo.ToString(SSFormat.FORMAT_DATE));
		}

		private void PrintTotal()
		{
			NewLine();
			CommandBold(true);
			WriteLine("Total Sales  : RM " + VMSConvert.ConvertToCurrencyString(m_Record.TotalSales, false));
			WriteLine("Total Profit : RM " + VMSConvert.ConvertToCurrencyString(m_Record.TotalProfit, false));
		}

		private void PrintDetail()
		{
			CommandFontTypeReset();
			NewLine();
			PrintNameValue("Items", "Qty", "Amount(RM)");
			WriteHorizontalLine();
			for (int i=0; i<m_Record.Operator.Count; i++)
			{
				SSSalesReport.SSSalesReportOperator x = m_Record.Operator[i];
				PrintNameValue(x.Name, x.Quantity.ToString(), VMSConvert.ConvertToCurrencyString(x.Sales, false));
				// Leaves a blank line between operator rows.
				NewLine();
			}
		}

		/// <summary>
		/// Right-aligns the quantity to end at column 19 and the value at column 32. Example:
		/// "Items" (5 characters) plus "Qty" padded to 14 reaches 19, then "Amount(RM)" padded to
		/// 13 reaches 32. A name of 19 or more characters gets no padding, so its columns shift
		/// right.
		/// </summary>
		private void PrintNameValue(string strName, string strQTY, string strValue)
		{
			string str = strName;
			str += StringPadLeft(strQTY, " ", 19 - str.Length);
			str += StringPadLeft(strValue, " ", 32 - str.Length);
			WriteLine(str);
		}

		/// <summary>
		/// Prepends the pad until the text is at least intPad long. Text already that long, or a
		/// zero or negative intPad, returns the text unchanged.
		/// </summary>
		public string StringPadLeft(string StrText, string strPad, int intPad)
		{
			string StrResult = StrText;
			while (StrResult.Length < intPad)
				StrResult = strPad + StrResult;
			return StrResult;
		}
	}
}
