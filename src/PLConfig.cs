using System;
using System.Net;
using Utilities.Http;

namespace Utilities
{
    /// <summary>
    /// Settings of the backoffice server, read from an XML file with XmlUtils.LoadFromXMLString.
    /// </summary>
    public class PLConfig
    {
        /// <summary>
        /// The module's url, of the form BuildUrl gives.
        /// </summary>
        public string Url { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Holds EncryptionUtils.Encrypt of the password when PasswordEncrypted is set.
        /// </summary>
        public string Password { get; set; }
        public bool PasswordEncrypted { get; set; }
        /// <summary>
        /// Handed out by the server; once set, it replaces the password.
        /// </summary>
        public string PassKey { get; set; }
        public string Cie { get; set; }

        /// <summary>
        /// "http://host:8765/" with "ACME" and "sync" gives "http://host:8765/ACME/sync".
        /// </summary>
        public static string BuildUrl(Uri baseUri, string cie, string moduleName)
        {
            return baseUri + cie + "/" + moduleName;
        }

        public void UpdatePasskeyFromResponse(HttpWebResponse response)
        {
            var passKey = response.Headers[ProgressionResponseHeadersProcessor.PASSKEY_HEADER];
            if (!string.IsNullOrEmpty(passKey))
                PassKey = passKey;
        }
    }
}
