/*
 * Runs on received responses and only passes them to LogUtils; the request factory sends the
 * passkey header named by this constant.
 */
using System.Net;

namespace Utilities.Http
{
    public class ProgressionResponseHeadersProcessor
    {
        // /!\ keep in sync with backoffice
        public static readonly string PASSKEY_HEADER = "X-Progression-PassKey";

        public static void ProcessResponseHeaders(WebResponse response)
        {
            LogUtils.ManageDebugModeFromResponse(response);
        }

    }
}
