/*
 * Invariant-culture decimal parsing and formatting: bad text parses to 0, and a failed format
 * falls back to the default ToString.
 */
using System;
using System.Globalization;

namespace Lanvitec.VMS.Mobile
{
    public class VMSConvert
    {
        public static decimal ConvertToDecimal(string StrDecimal)
        {
            try
            {
                // Null, empty or unparsable text ends up returning 0.
                return Convert.ToDecimal(StrDecimal, CultureInfo.InvariantCulture);
            }
            catch
            {

            }
            return 0;
        }


        public static string ConvertToCurrencyString(decimal DcmDecimal, bool HasDecimal = false)
        {
            try
            {
                // HasDecimal defaults to false, so 1234.5 gives "1,234.5" and 1234 gives "1,234";
                // with true they give "1,234.50" and "1,234.00".
                return DcmDecimal.ToString((HasDecimal == true) ? SSFormat.FORMAT_CURRENCY_DECIMAL : SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT, CultureInfo.InvariantCulture);
            }
            catch { }
            
            return DcmDecimal.ToString();
        }

        public static string ConvertToString(decimal DcmDecimal, string StrFormat)
        {
            try
            {
                return DcmDecimal.ToString(StrFormat, CultureInfo.InvariantCulture);
            }
            catch { }

            return DcmDecimal.ToString();
        }
    }
}
