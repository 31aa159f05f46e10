using System;
using System.Diagnostics;

namespace mapPoiExport.util
{
    public class BrowserHelper
    {
        /// <summary>
        /// Hands the URL to the system's browser: on Unix through xdg-open, which
        /// Mono's shell execute does not reach with a URL.
        /// </summary>
        public static void OpenBrowserUrl(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start("xdg-open", "\"" + url + "\"");
            }
            else
            {
                Process.Start(url);
            }
        }
    }
}
