/*
 * Tests how BaseResponse writes itself as an HTTP reply, plain or with an encrypted body, and how
 * it maps exceptions to status codes.
 */
using System;
using System.IO;
using Utilities.Exceptions;
using Utilities.Responses;
using Xunit;

namespace Utilities.Tests
{
    public class ResponseTests
    {
        private static string[] Write(BaseResponse response, bool encrypted)
        {
            var stream = new MemoryStream();
            response.Write(new StreamWriter(stream), encrypted);
            // At most five parts, split on CRLF or LF, so the body in part 4 keeps its own line
            // breaks; part 3 is the blank line after the headers.
            return new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd().Split(new[] { "\r\n", "\n" }, 5, StringSplitOptions.None);
        }

        [Fact]
        public void WritesAPlainHttpReply()
        {
            var reply = Write(new SuccessResponse(), false);

            // On success the status line ends in a dash and an empty message.
            Assert.Equal("HTTP/1.0 200 - ", reply[0]);
            Assert.Equal("Content-Type: application/json", reply[1]);
            Assert.Equal("", reply[3]);
            Assert.Equal(200, JSonConverter.ConvertJSonToObject<BaseResponse>(reply[4]).StatusCode);
            Assert.StartsWith("HTTP/1.0 404 ", Write(new NotFoundResponse(), false)[0]);
        }

        [Fact]
        public void EncryptedBodyDecryptsToTheJson()
        {
            BaseResponse response = null;
            try { throw new InvalidOperationException("boom"); }
            catch (Exception e) { response = new BaseResponse(e); }

            var reply = Write(response, true);

            Assert.Equal("HTTP/1.0 500 - System.InvalidOperationException: boom", reply[0]);
            Assert.Equal("Content-Type: application/json", reply[1]);
            // TrimEnd drops what follows the Base64 before decrypting.
            Assert.Equal(response.ToJson(), EncryptionUtils.Decrypt(reply[4].TrimEnd()));
        }

        [Fact]
        public void LoginFailureGives403WithTheInnerMessage()
        {
            var response = new BaseResponse(new LoginFailedException("refused", new Exception("bad password")));

            // A LoginFailedException gives 403 and its inner exception's message; with no inner
            // exception the message is empty.
            Assert.Equal(403, response.StatusCode);
            Assert.Equal("bad password", response.Exception);
            Assert.Equal(typeof(LoginFailedException).FullName, response.ExceptionClassName);
            Assert.Equal("", new BaseResponse(new LoginFailedException()).Exception);
        }
    }
}
