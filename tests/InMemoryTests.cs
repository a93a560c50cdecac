/*
 * Tests that need no server: JSON and XML round trips, encryption and the string helpers.
 */
using System;
using Utilities.SQS.Requests;
using Xunit;

namespace Utilities.Tests
{
    public class InMemoryTests
    {
        [Fact]
        public void JsonConvertsQueueRequestsBothWays()
        {
            // An enum, a DateTime and an int go through indented JSON and back.
            var request = new SyncRequest { ResponseQueueUrl = "http://queue/1", JobStatusId = 42, Mode = SyncMode.FULL, EntityName = "Client", LastSync = new DateTime(2026, 1, 2, 3, 4, 5) };

            var read = JSonConverter.ConvertJSonToObject<SyncRequest>(JSonConverter.ConvertObjectToJSon(request));
            Assert.Equal(SyncMode.FULL, read.Mode);
            Assert.Equal("Client", read.EntityName);
            Assert.Equal(request.LastSync, read.LastSync);
            Assert.Equal(42, read.JobStatusId);

            var minimized = JSonConverter.ConvertObjectToJSonMinimized(new TestRequest { Debug = true });
            Assert.DoesNotContain("\n", minimized);
            Assert.True(JSonConverter.ConvertJSonToObject<TestRequest>(minimized).Debug);
        }

        [Fact]
        public void DecryptUndoesEncryptAndRefusesOtherText()
        {
            Assert.Equal("user:pässword", EncryptionUtils.Decrypt(EncryptionUtils.Encrypt("user:pässword")));
            Assert.NotEqual("secret", EncryptionUtils.Encrypt("secret"));
            // "secret12" is valid Base64 of 6 bytes, not a whole 16-byte AES block, so decryption
            // fails; "not base64!" fails at the Base64 step.
            Assert.ThrowsAny<Exception>(() => EncryptionUtils.Decrypt("secret12"));
            Assert.ThrowsAny<Exception>(() => EncryptionUtils.Decrypt("not base64!"));
        }

        [Fact]
        public void StringUtilsEscapesChecksAndTruncates()
        {
            Assert.Equal("\\u00c9t\\u00e9 \\u00e0 \\u00ab Qu\\u00e9bec \\u00bb", StringUtils.EscapeSpecialCharacters("Été à « Québec »"));
            Assert.True(StringUtils.IsNumeric("42"));
            // A sign is not a digit.
            Assert.False(StringUtils.IsNumeric("-1"));
            Assert.True(StringUtils.IsEmail("jane@example.com"));
            // A display name before the address is refused.
            Assert.False(StringUtils.IsEmail("Jane <jane@example.com>"));
            Assert.False(StringUtils.IsEmail("jane"));
            Assert.Equal("abc", StringUtils.TruncateToLength("abcdef", 3));
            Assert.Equal("ab", StringUtils.TruncateToLength("ab", 3));
        }

        [Fact]
        public void XmlUtilsRoundTripsAndStripsForbiddenCharacters()
        {
            var config = new PLConfig { Url = "http://host:8765/ACME/sync", Username = "jane", PasswordEncrypted = true, Cie = "ACME" };

            var xml = XmlUtils.ToXml(config);
            Assert.Contains("\r\n", xml);
            var read = XmlUtils.LoadFromXMLString<PLConfig>(xml);
            Assert.Equal(config.Url, read.Url);
            Assert.Equal("jane", read.Username);
            Assert.True(read.PasswordEncrypted);
            // Unclosed XML must throw exactly Exception, since Assert.Throws takes no subclass.
            Assert.Throws<Exception>(() => XmlUtils.LoadFromXMLString<PLConfig>("<PLConfig>"));

            Assert.Equal("ab\tc\U0001F600", XmlUtils.CleanInvalidXmlChars("a\u0001b\tc\uFFFF\uD800\U0001F600"));
            Assert.Null(XmlUtils.CleanInvalidXmlChars(null));
        }
    }
}
