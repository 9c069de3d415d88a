/*
 * Holds one top-up history record and turns its raw fields into display text: the date and time
 * are split out of Time, the colour and status text come from Status, and the amount label comes
 * from the denomination fields. Heading groups records by the date part, and search matches on
 * Number.
 */
using System.ComponentModel;

namespace Lanvitec.VMS.Mobile
{
	public class SSTopupHistory : SSObjectOfList, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public override string Heading
		{
			get
			{
				return Date;
			}
		}

		public override string SearchingExpression
		{
			get
			{
				return Number;
			}
		}

		public string DealerNumber { get; set; } = "";
		public string Time { get; set; } = "";
		public string Number { get; set; } = "";
		public string DenomName { get; set; } = "";
		public string DenomType { get; set; } = "";
		public bool IsInternational { get; set; }
		public decimal Amount { get; set; }
		public string Status { get; set; }
		public string TopupInfo { get; set; }
		public string ErrorMessage { get; set; }

		public bool HasError
		{
			get
			{
				return ErrorMessage.Trim().Length > 0;
			}
		}

		public string Date
		{
			get
			{
				try
				{
					// Returns the text before the first space. If there is no space, IndexOf gives
					// -1, Substring throws, and the whole Time is returned instead.
					return Time.Substring(0, Time.IndexOf(' '));
				}
				catch 
				{
				}

				return Time;
			}
		}

		public string Color
		{
			get
			{
				if (Status == "S")
					return "#DDFFDD";
				if (Status == "P" || Status == "D")
					return "#FFE8A0";
				if (Status == "F")
					return "#FFDDDD";

				return "White";
			}
		}

		public string AmountWithCurrency
		{
			get
			{
				string amountWithDetail = DenomName;

				// When the denomination name only repeats the formatted RM amount, ignoring spaces
				// and case, DenomType is shown instead.
				if (string.Compare(DenomName.Replace(" ", ""), AmountInRM.Replace(" ", ""), true) == 0)
					amountWithDetail = DenomType;

				if (DenomName.Trim().Length > 0)
					return amountWithDetail;
				
				return DenomType;
			}
		}

		public string AmountInRM
		{
			get
			{
				return "RM " + Amount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT);
			}
		}

		public string StatusDescription
		{
			get
			{
				return SSStatusMapping.GetDescriptionByStatus(Status, SSStatusMapping.MappingType.VMS);
			}
		}

		public string StatusAndRemark
		{
			get
			{
				string result = StatusDescription;

				// Only the "F" status, matched case-insensitively, gets the error message
				// appended.
				if (string.Compare(Status, "F", true) == 0)
					result += " - " + ErrorMessage;

				return result;
			}
		}

		public string TimeOnly
		{
			get
			{
				try
				{
					// If there is no space, IndexOf gives -1, so Substring(0) returns the whole
					// Time without throwing.
					return Time.Substring(Time.IndexOf(' ') + 1);
				}
				catch 
				{
				}

				return Time;
			}
		}

		public void PropertyChange()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(null));
		}
	}
}
