/*
 * String helpers used by the response writer and the SQS attribute code, plus checks for e-mail
 * input and a length cap.
 */
using System;
using System.Linq;
using System.Net.Mail;

namespace Utilities
{
    public class StringUtils
    {
        public static string EscapeSpecialCharacters(string str)
        {
            try
            {
                str = str.Replace("é", "\\u00e9");
                str = str.Replace("É", "\\u00c9");
                str = str.Replace("È", "\\u00c8");
                str = str.Replace("è", "\\u00e8");
                str = str.Replace("Ë", "\\u00cb");
                str = str.Replace("ë", "\\u00eb");
                str = str.Replace("Ê", "\\u00ca");
                str = str.Replace("ê", "\\u00ea");
                str = str.Replace("À", "\\u00c0");
                str = str.Replace("à", "\\u00e0");
                str = str.Replace("â", "\\u00e2");
                str = str.Replace("Â", "\\u00c2");
                str = str.Replace("ç", "\\u00e7");
                str = str.Replace("Ç", "\\u00c7");
                str = str.Replace("î", "\\u00ee");
                str = str.Replace("Î", "\\u00ce");
                str = str.Replace("û", "\\u00fb");
                str = str.Replace("Û", "\\u00db");
                str = str.Replace("ô", "\\u00f4");
                str = str.Replace("Ô", "\\u00d4");
                str = str.Replace("«", "\\u00ab");
                str = str.Replace("»", "\\u00bb");
                str = str.Replace("½", "\\u00bd");
                str = str.Replace("¼", "\\u00bc");
                return str;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }
        }

        public static bool IsNumeric(string value)
        {
            // Char.IsNumber accepts any Unicode numeric character, so "½" counts while "-5" and
            // "1.5" do not. An empty string gives true.
            return value.All(Char.IsNumber);
        }

        public static bool IsEmail(string value)
        {
            try
            {
                var addr = new MailAddress(value);
                // MailAddress also parses forms with a display name; comparing the parsed address
                // to the input rejects those.
                return addr.Address == value;
            }
            catch
            {
                return false;
            }
        }

        public static string TruncateToLength(string str, int length)
        {
            if (String.IsNullOrEmpty(str))
                return str;

            // A string no longer than length comes back unchanged; "abcdef" with length 4 gives
            // "abcd".
            return str.Length < length ? str : str.Substring(0, length);
        }
    }
}
