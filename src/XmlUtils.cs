/*
 * Serializes objects to XML text and back with XmlSerializer, and strips characters that XML
 * cannot hold. Serialization errors are rethrown as plain exceptions carrying the original message
 * and inner exception.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Utilities
{
    public class XmlUtils
    {
        public static string ToXml<T>(T obj)
        {
            try
            {
                var stringWriter = new StringWriter();
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stringWriter, obj);
                // Turns each lone LF into CRLF and leaves existing CRLF pairs alone, so
                // "a\nb\r\nc" becomes "a\r\nb\r\nc".
                return Regex.Replace(stringWriter.ToString(), "(?<!\r)\n", "\r\n");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }
        }

        public static T LoadFromXMLString<T>(string xmlText)
        {
            try
            {
                var stringReader = new StringReader(xmlText);
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stringReader);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }
        }

        /// <summary>
        /// Matches a low surrogate with no high surrogate before it, or a high surrogate with no
        /// low surrogate after it. It also matches control characters other than tab, LF and CR,
        /// DEL and the C1 range, and U+FEFF, U+FFFE and U+FFFF.
        /// </summary>
        static Regex _invalidXMLChars = new Regex(
            @"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]" +
            @"|[\uD800-\uDBFF](?![\uDC00-\uDFFF])" +
            @"|[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]",
            RegexOptions.Compiled);

        public static string CleanInvalidXmlChars(string text)
        {
            // From xml spec valid chars: 
            // #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]     
            // any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. 
            if (text == null) return null;
            if (String.IsNullOrEmpty(text)) return "";
            return _invalidXMLChars.Replace(text, "");
        }
    }
}
