/*
 * Static readers that pull a named member out of a System.Json JsonValue as a JsonValue, int,
 * decimal, string, bool or DateTime. Each one returns a default instead of throwing when the key
 * is missing or conversion fails, so callers can read loosely typed service responses without
 * their own checks.
 */
using System;
using System.Json;
using System.Linq;

namespace Lanvitec.VMS.Mobile
{
    public class SSJSON
    {
        // cannot parse XML to JsonValue, and additional structural information must be passed to WCF when serializing XML to JSON using DataContractJsonSerializer, therefore I need to write my own class to parse JSON return from WCF
        public static JsonValue GetJsonValueFromJSONObject(JsonValue Obj, string name)
        {
            try
            {
                // Any indexing failure returns null rather than an exception.
                return Obj[name];
            }
            catch
            {
                return null;
            }
        }

        public static int GetIntFromJSONObject(JsonValue Obj, string name, int DefaultValue = 0)
        {
            string StrValue = DefaultValue + "";
            int result = DefaultValue;

            if (Obj.ContainsKey(name) == false) return DefaultValue;

            try
            {
                // StrValue first takes the value's JSON text, then the string cast overwrites it
                // when that cast succeeds; whichever text is left goes to Convert, so a member
                // stored either as a number or as numeric text can be read, and a failure at the
                // end leaves DefaultValue.
                StrValue = Obj[name].ToString();
            }
            catch (Exception er)
            {
                result = DefaultValue;
            }

            try
            {
                StrValue = (string)Obj[name];
            }
            catch (Exception er)
            {
                result = DefaultValue;
            }

            try
            {
                // Integer parsing rejects text like "12.5", which leaves DefaultValue.
                result = Convert.ToInt32(StrValue);
            }
            catch { }

            return result;
        }



        public static decimal GetDecimalFromJSONObject(JsonValue Obj, string name, decimal DefaultValue = 0)
        {
            string StrValue = DefaultValue + "";
            decimal result = DefaultValue;
            
            if (Obj.ContainsKey(name) == false) return DefaultValue;

            try
            {
                // Same two-step read as the integer reader above.
                StrValue = Obj[name].ToString();
            }
            catch (Exception er)
            {
                result = DefaultValue;
            }

            try
            {
                StrValue = (string)Obj[name];
            }
            catch (Exception er)
            {
                result = DefaultValue;
            }

            try
            {
                // Uses the invariant culture, so "1.5" parses the same on comma-decimal
                // devices.
                result = Convert.ToDecimal(StrValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }

            return result;
        }

        public static string GetStringFromJSONObject(JsonValue Obj, string name, string DefaultValue = "")
        {
            if (Obj.ContainsKey(name) == false) return DefaultValue;

            try
            {
                return (string)Obj[name];
            }
            catch
            {
                return DefaultValue;
            }
        }

        public static bool GetBoolFromJSONObject(JsonValue Obj, string name, bool DefaultValue = false)
        {
            bool result = DefaultValue;
            if (Obj.ContainsKey(name) == false) return result;

            try
            {
                // Only a value the cast accepts as bool is returned; anything else falls through
                // to DefaultValue.
                return (bool)Obj[name];
            }
            catch (Exception er)
            {

            }
            
            return DefaultValue;
        }

        public static DateTime GetDateTimeFromJSONObject(JsonValue Obj, string name)
        {
            try
            {
                // No key check here: a missing key, a non-string value or unparsable text all
                // yield DateTime.MinValue, and parsing uses the current culture.
                return Convert.ToDateTime((string)Obj[name]);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
    }
}
