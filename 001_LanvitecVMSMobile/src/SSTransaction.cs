/*
 * Transaction row for grouped lists: it is headed by its formatted date, so transactions group by
 * day, and searched by its description.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
	public class SSTransaction : SSObjectOfList
	{
		public DateTime Time { get; set; }
		public int Offset { get; set; }
		public decimal Amount { get; set; }
		public decimal Value { get; set; }
		public string Description { get; set; } = "";

		public override string Heading
		{
			get { return Date; }
		}

		public override string SearchingExpression
		{
			get { return Description; }
		}

		/// <summary>
		/// Falls back to the default DateTime text if the configured format throws.
		/// </summary>
		public string Date
		{
			get {
				try {
					return Time.ToString(SSFormat.FORMAT_DATE);
				} catch {
				}
				return Time.ToString();
			}
		}

		public string TimeOnly
		{
			get
			{
				try
				{
					return Time.ToString(SSFormat.FORMAT_TIME);
				}
				catch
				{
				}
				return Time.ToString();
			}
		}

		/// <summary>
		/// Gives one colour for zero or positive values and another for negative ones.
		/// </summary>
		public string Color
		{
			get
			{
				if (Value >= 0) return "#E0FFE0";
				if (Value < 0) return "#FFE0E0";
				return "White";
			}
		}
	}
}
