using System;
using System.Net;
using System.Text;

namespace Utilities.Http
{
    public class ProgressionWebRequestFactory
    {
        /// <summary>
        /// Builds a POST request with encrypted Basic credentials, optional passkey and version
        /// headers, and a 60 second timeout.
        /// </summary>
        public static HttpWebRequest Create(String url, string username, string password, string passKey, string sdkVersion, string wsVersion)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Accept = "application/json";

            string credentials;
            // Without a password the credential is the username alone, with no colon.
            if (!string.IsNullOrEmpty(password))
            {
                credentials = string.Format("{0}:{1}", username, password);
            }
            else
            {
                credentials = username;
            }

            // The Basic value is the encrypted "user:password" text, not the plain pair, which is
            // why the encrypted flag header is sent.
            var authParam = Convert.ToBase64String(Encoding.UTF8.GetBytes(EncryptionUtils.Encrypt(credentials)));
            request.Headers.Add("Authorization", "Basic " + authParam);
            request.Headers.Add("X-Progression-Encrypted", "true");
            if (!string.IsNullOrEmpty(passKey))
                request.Headers.Add(ProgressionResponseHeadersProcessor.PASSKEY_HEADER, passKey);

            if (!string.IsNullOrWhiteSpace(sdkVersion))
            {
                request.Headers.Add("sdkVersion", sdkVersion);
            }
            if (!string.IsNullOrEmpty(wsVersion))
            {
                request.Headers.Add("wsVersion", wsVersion);
            }

            request.Timeout = 60000;

            // Callers that need another verb must set Method after creation.
            request.Method = "POST";

            return request;
        }

        /// <summary>
        /// <para>Progression use Http status code to inform extra info via exeception</para>
        /// <para>.Net : Only return response if " You can retrieve the returned HTTP status code by casting the exception's Response property to type HttpWebResponse and retrieving the value of the StatusCode property."</para>
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Response even if status != 200</returns>
        public static HttpWebResponse GetResponseWithoutException(HttpWebRequest request)
        {
            try
            {
                var httpResponse = request.GetResponse() as HttpWebResponse;
                ProgressionResponseHeadersProcessor.ProcessResponseHeaders(httpResponse);
                return httpResponse;
            }
            catch (WebException we)
            {
                var webResponse = we.Response;
                if (webResponse == null)
                    throw;

                return webResponse as HttpWebResponse;
            }
        }
    }
}
