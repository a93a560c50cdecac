using System;
using System.Net;
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace Utilities
{
    public class LogUtils
    {
        // /!\ keep in sync with backoffice
        public static readonly string DEBUG_MODE_HEADER = "X-Debug-Mode";

        /// <summary>
        /// The server switches debug logging: "true" sets the root level to DEBUG, "false" to
        /// INFO, and a response without the header leaves it as it is.
        /// </summary>
        public static void ManageDebugModeFromResponse(WebResponse response)
        {
            bool debugMode;
            if (!bool.TryParse(response.Headers[DEBUG_MODE_HEADER], out debugMode))
                return;

            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(LogUtils).Assembly);
            hierarchy.Root.Level = debugMode ? Level.Debug : Level.Info;
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }
    }
}
