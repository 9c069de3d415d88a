using System;
using System.Linq;

namespace Lanvitec.VMS.Mobile
{
    public class SSValidation
    {

        /// <summary>
        /// Simple structural check, not full address validation. Email must not be null, because
        /// Trim is called on it. Leading and trailing spaces are ignored.
        /// </summary>
        public static bool IsEmail(String Email)
        {
            String strEmail = Email.Trim();
            var atIndex = strEmail.IndexOf('@');
            if (atIndex <= 1 //Check for > 1 to account for 1 letter accounts
          || atIndex != strEmail.LastIndexOf('@')) //Checking for multiple @'s
                return false;

            if (atIndex >= strEmail.Length - 1) //Check if the last index is @
                return false;

            // The dot may sit anywhere, including before the @.
            if (!strEmail.Contains(".")) //Check if the string has .
                return false;

            // Both the first and the last character must be letters, so an address ending in a
            // digit fails.
            if (!Char.IsLetter(strEmail[0])) //Letter Check
                return false;

            if (!Char.IsLetter(strEmail[strEmail.Length - 1])) //Letter Check
                return false;

            if (strEmail.Contains(".@") || strEmail.Contains("@.") || strEmail.Contains("..")) //Incorrect Char Check
                return false;

            return true;
        }
    }
}
