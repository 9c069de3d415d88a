/*
 * Shared number and date patterns that SSExtension and VMSConvert use for currency and date text.
 */
namespace Lanvitec.VMS.Mobile
{
    public class SSFormat
    {
        public SSFormat()
        {
        }


        public static string FORMAT_CURRENCY_DECIMAL = "#,###,##0.00";
        public static string FORMAT_CURRENCY_DECIMAL_WITHOUT = "#,###,##0.##";
        public static string FORMAT_DATE = "yyyy-MM-dd";
        public static string FORMAT_TIME = "HH:mm:ss";
        public static string FORMAT_TIME_SECOND = "HH:mm:ss";
        /// <summary>
        /// Built once at type initialization from the fields above, so reassigning FORMAT_DATE or
        /// FORMAT_TIME later does not change it.
        /// </summary>
        public static string FORMAT_DATETIME = FORMAT_DATE + " " + FORMAT_TIME;
        public static string FORMAT_DATETIME_SECOND = FORMAT_DATE + " " + FORMAT_TIME_SECOND;
    }
}
