/*
 * Carries a status code and optional exception text, serializes them to JSON, and writes itself as
 * a minimal HTTP/1.0 response. Write emits the status line and headers, then the JSON body. The
 * body is either plain, or encrypted and then escaped.
 */
using System;
using System.IO;
using Utilities.Exceptions;

namespace Utilities.Responses
{
    public class BaseResponse
    {
        public int StatusCode { get; set; }
        public string MessageKey { get; set; }
        public string Exception { get; set; }
        public string ExceptionClassName { get; set; }

        public BaseResponse()
        {
        }

        public BaseResponse(int statusCode)
        {
            StatusCode = statusCode; 
        }

        /// <summary>
        /// Any exception gives 500, with the full ToString text and the short class name. A
        /// LoginFailedException instead gives 403, only its inner exception's message or an empty
        /// string, and the namespace-qualified class name.
        /// </summary>
        public BaseResponse(Exception exception)
        {
            SetException(exception);

            StatusCode = 500;
            if (exception is LoginFailedException)
            {
                StatusCode = 403;
                Exception = (exception.InnerException != null ? exception.InnerException.Message : "");
                ExceptionClassName = exception.GetType().FullName;
            }
        }

        public void SetException(Exception exception)
        {
            Exception = exception.ToString();
            ExceptionClassName = exception.GetType().Name;
            StatusCode = 500;
        }

        public void Write(StreamWriter outputStream, bool encrypted)
        {
            // There is no Content-Length header, so with Connection: close the body ends when the
            // connection closes. The status line takes only the exception's first line, without
            // its stack trace.
            outputStream.WriteLine("HTTP/1.0 " + StatusCode + " - " + (Exception ?? "").Split('\r', '\n')[0]);
            // With no exception the status line ends in a bare dash, for example "HTTP/1.0 200 -
            // ".
            outputStream.WriteLine("Content-Type: application/json");
            outputStream.WriteLine("Connection: close");
            outputStream.WriteLine("");
            if (encrypted)
            {
                outputStream.WriteLine(StringUtils.EscapeSpecialCharacters(EncryptionUtils.Encrypt(this.ToJson())));
            }
            else
            {
                outputStream.WriteLine(this.ToJson());
            }
            outputStream.Flush();
        }

        public string ToJson()
        {
            return JSonConverter.ConvertObjectToJSon(this);
        }
    }
}
