/*
 * Object-to-value extension methods built on Convert, where any conversion failure becomes a
 * caller default, an empty string or a formatted zero instead of an exception. Patterns come from
 * SSFormat, and text is parsed and formatted in the current culture, so separators follow device
 * settings.
 */
using Plugin.Media.Abstractions;
using System;
using System.Security.Cryptography;

namespace Lanvitec.VMS.Mobile
{
    public static class SSExtension
    {
        public enum FormatDateTime
        {
            yyyy_MM_dd_HH_mm_ss,
            yyyy_MM_dd_HH_mm,
            yyyy_MM_dd
        }

        public static DateTime? ToDateTime(this object Obj, DateTime? DefaultValue = null)
        {
            try
            {
                return Convert.ToDateTime(Obj);
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// An enum value outside the three members leaves the pattern empty, which
        /// DateTime.ToString treats as its general format; an unconvertible Obj returns an empty
        /// string.
        /// </summary>
        public static string ToDateTimeFormat(this object Obj, FormatDateTime format = FormatDateTime.yyyy_MM_dd_HH_mm_ss)
        {
            try
            {
                string s = "";
                if (format == FormatDateTime.yyyy_MM_dd_HH_mm_ss)
                {
                    s = Mobile.SSFormat.FORMAT_DATETIME_SECOND;
                }
                else if (format == FormatDateTime.yyyy_MM_dd_HH_mm)
                {
                    s = Mobile.SSFormat.FORMAT_DATETIME;
                }
                else if (format == FormatDateTime.yyyy_MM_dd)
                {
                    s = Mobile.SSFormat.FORMAT_DATE;
                }

                DateTime d = Convert.ToDateTime(Obj);
                return d.ToString(s);
            }
            catch
            {
                return "";
            }
        }

        public static decimal ToDecimal(this object Obj, decimal DcmDefaultValue = 0)
        {
            try
            {
                return Convert.ToDecimal(Obj);
            }
            catch
            {
                return DcmDefaultValue;
            }
        }
        public static int ToInteger(this object Obj, int IntDefaultValue = 0)
        {
            try
            {
                // Text "12" gives 12, while "12.5" or "abc" throws and returns IntDefaultValue; a
                // double value is rounded by Convert, so 2.5 becomes 2.
                return Convert.ToInt32(Obj);
            }
            catch
            {
                return IntDefaultValue;
            }
        }



        // Convert Object to bool, 1 return true, else return false
        public static bool? ToBoolean(this object Obj, bool? DefaultValue = null)
        {
            try
            {
                // Boolean true converts to 1 and so gives true; text such as "true" cannot convert
                // to an integer and returns DefaultValue, which is null unless supplied.
                return Convert.ToInt32(Obj) == 1;
            }
            catch
            {
                return DefaultValue;
            }
        }


        // Convert Object to currency format "#,###,##0.00"
        public static string ToCurrency(this object Obj, bool IsWithDecimal = true)
        {
            try
            {
                decimal value = Convert.ToDecimal(Obj);
                
                // With decimals, 1234.5 formats as "1,234.50"; without, it formats as "1,234.5",
                // and 1234 as "1,234".
                return value.ToString((IsWithDecimal == true) ? Mobile.SSFormat.FORMAT_CURRENCY_DECIMAL : Mobile.SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT);
            }
            catch
            {
                // An unconvertible input is formatted as zero, giving "0.00" or "0" rather than an
                // error.
                double value = 0;
                return value.ToString((IsWithDecimal == true) ? Mobile.SSFormat.FORMAT_CURRENCY_DECIMAL : Mobile.SSFormat.FORMAT_CURRENCY_DECIMAL_WITHOUT);
            }
        }
    }
}
