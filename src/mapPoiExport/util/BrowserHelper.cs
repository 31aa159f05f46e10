using System.Diagnostics;

namespace mapPoiExport.util
{
    public class BrowserHelper
    {
        /// <summary>
        /// Hands the URL to the system's browser.
        /// </summary>
        public static void OpenBrowserUrl(string url)
        {
            Process.Start(url);
        }
    }
}
