/*
 * Sends encrypted JSON calls to a remote server and checks a new connection configuration before
 * it is used. SendToProgression builds the URL from the config and picks passkey or password
 * credentials. It then gets a prepared request from ProgressionWebRequestFactory, writes any
 * encrypted body, processes the response headers and returns the response text.
 * TestProgressionConfig first probes the server root, then calls the module's enableModuleConfig
 * endpoint. An OK answer stores the returned passkey in the config; any other answer becomes an
 * exception holding the server's error name or the status code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Utilities.Http
{
    public class HttpUtils
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(HttpUtils));

        // /!\ keep in sync with backoffice
        public static readonly string PASSKEY_HEADER = "X-Progression-PassKey";


        /// <summary>
        /// Takes the version from the assembly that holds HttpUtils, so the version sent is this
        /// library's and not the caller's.
        /// </summary>
        [Obsolete]
        public static String SendToProgression(PLConfig config, string method, String actionUrl, string clientVersion, String data)
        {
            return SendToProgression(config, method, actionUrl, clientVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString(), data);
        }

        /// <summary>
        /// Returns the whole response body as text; an error status makes GetResponse throw a
        /// WebException, which is not caught here.
        /// </summary>
        public static String SendToProgression(PLConfig config, string method, String actionUrl, string clientVersion, string version, String data)
        {
            // Puts a slash between base and action, so "orders" becomes "/orders"; a null
            // actionUrl appends nothing.
            if (!string.IsNullOrWhiteSpace(actionUrl) && !actionUrl.StartsWith("/"))
                actionUrl = "/" + actionUrl;

            var url = config.Url + actionUrl;
            LOG.Info(url);

            String password = null;
            // Password stays null when a passkey is set, so the factory builds the Authorization
            // header from the username alone.
            if (string.IsNullOrEmpty(config.PassKey))            // config contains a passkey -> don't need a password
                try
                {
                    password = config.PasswordEncrypted ? EncryptionUtils.Decrypt(config.Password) : config.Password;
                }
                catch (Exception)
                {
                    // If decryption throws, the stored value is sent unchanged instead of failing
                    // the call.
                    password = config.Password;
                }

            // The factory sets Accept to JSON, encrypted Basic credentials, a 60-second timeout
            // and POST, which the next line overrides.
            HttpWebRequest request = ProgressionWebRequestFactory.Create(url, config.Username, password, config.PassKey, clientVersion, version);
            request.Method = method;
            Stream stream = null;
            // With blank data no content type, length or body is set.
            if (!string.IsNullOrWhiteSpace(data))
            {
                request.ContentType = "application/json";
                // The payload is encrypted first and then escaped, so the receiver has to unescape
                // before it decrypts.
                var postData = Encoding.UTF8.GetBytes(StringUtils.EscapeSpecialCharacters(EncryptionUtils.Encrypt(data)));
                // ContentLength counts bytes, not characters: "é" is one character but two UTF-8
                // bytes.
                request.ContentLength = postData.Length;
                // ContentLength must already be set at this point, because the request stream
                // sends the headers.
                stream = request.GetRequestStream();
                stream.Write(postData, 0, postData.Length);
            }

            WebResponse response = null;
            try
            {
                response = request.GetResponse();
                // Headers are processed before the body is read, so the debug-mode handling
                // applies to this response.
                ProgressionResponseHeadersProcessor.ProcessResponseHeaders(response);

                return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            finally
            {
                // The request stream is closed only after the response has been read, and both
                // are closed when the request fails.
                if (response != null)
                    response.Close();

                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Throws when the configuration is unusable and returns nothing on success; on success it
        /// changes newConfig in place by storing the passkey.
        /// </summary>
        public static void TestProgressionConfig(PLConfig newConfig, string moduleName)
        {
            Uri baseUri;
            // Only an absolute URL passes; a relative one throws before any network call.
            if (!Uri.TryCreate(newConfig.Url, UriKind.Absolute, out baseUri))
                throw new UriFormatException("Invalid url : " + newConfig.Url);
            Uri.TryCreate(String.Format("{0}://{1}:{2}", baseUri.Scheme, baseUri.Host, baseUri.Port), UriKind.Absolute, out baseUri);

            // TEST User access on webAdmin
            LOG.Info("Trying to contact progression login screen : " + baseUri);
            WebResponse webResponse = null;
            try
            {
                // This probe sends no credentials and uses the default GET.
                var authPageRequest = (HttpWebRequest)WebRequest.Create(baseUri);
                if (LOG.IsDebugEnabled) LOG.Debug("Calling url : " + authPageRequest.RequestUri);
                webResponse = authPageRequest.GetResponse();
                LogUtils.ManageDebugModeFromResponse(webResponse);
                LOG.Info("Progression contacted with response : " + ((HttpWebResponse)webResponse).StatusCode);
            }
            catch (Exception e)
            {
                // A failed probe is only logged; the module check below still runs and decides the
                // outcome.
                LOG.Error("Unable to contact progression server ...", e);
                // An error status leaves its response in the exception; it is closed below.
                webResponse = (e as WebException)?.Response;
            }
            finally
            {
                //Progression server doesn't support keep alive
                try
                {
                    // Errors while closing are swallowed so that they cannot hide the probe's
                    // result.
                    if (webResponse != null) webResponse.Close();
                }
                catch
                {
                }
            }

            // TEST module config
            var url = PLConfig.BuildUrl(baseUri, newConfig.Cie, moduleName);
            // The password goes in as stored, without the decryption SendToProgression applies;
            // both version arguments are null, so no version headers are sent.
            HttpWebRequest request = ProgressionWebRequestFactory.Create(url + "/enableModuleConfig", newConfig.Username, newConfig.Password, newConfig.PassKey, null, null);
            if(LOG.IsDebugEnabled) LOG.Debug("calling url : " + request.RequestUri);
            // No body is written; this only labels the empty POST that the factory set up.
            request.ContentType = "text/plain";
            // Replaces the factory's 60-second timeout with 20 seconds.
            request.Timeout = 20000;

            // Error statuses come back as a response instead of an exception; only failures with
            // no response, such as a timeout, reach the caller.
            using (var response = ProgressionWebRequestFactory.GetResponseWithoutException(request))
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    newConfig.UpdatePasskeyFromResponse(response);
                }
                else
                {
                    using (var responseStream = new StreamReader(response.GetResponseStream()))
                    {
                        var responseBody = responseStream.ReadToEnd();
                        if (!string.IsNullOrEmpty(responseBody))
                        {
                            try
                            {
                                // Expects a body such as {"error":{"name":"X"}}, which leads to
                                // Exception("X"); a body that cannot be read into that shape
                                // throws JsonException.
                                var body = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(responseBody);
                                if (body != null && body.ContainsKey("error") && body["error"] != null)
                                {
                                    var error = body["error"];
                                    if (error.ContainsKey("name") && !string.IsNullOrEmpty(error["name"]))
                                    {
                                        // Only JsonException is caught below, so this exception
                                        // reaches the caller.
                                        throw new Exception(error["name"]);
                                    }
                                }
                            }
                            catch (JsonException e)
                            {
                                // Error bodies that are not JSON of that form are logged and the
                                // status code is thrown below.
                                LOG.Warn("Unable to parse JSON while : " + e);
                            }                            
                        }                        
                    }

                    // Reached for an empty body, a non-JSON body or a missing error name; the
                    // message is the status name, for example "Unauthorized" for 401.
                    throw new Exception(response.StatusCode.ToString());
                }
            }
        }
    }
}
