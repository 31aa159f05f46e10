/*
 * Sends GET requests or JSON POST requests through HttpWebRequest and returns the reply body read
 * as UTF-8 text. Both first pass the URL through Route. GetResponse raises WebException for error
 * statuses, so callers meet failures as exceptions, not as bodies.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace mapPoiExport.util
{
    /// <summary>
    /// Plain JSON requests. When the environment variable MAP_API_ROOT is set (for example
    /// http://127.0.0.1:8900), https://host/path?q is sent to MAP_API_ROOT/host/path?q instead.
    /// </summary>
    public class HttpHelper
    {
        public string HTTPJsonPost(string url, string json)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Route(url));
            request.Method = "POST";
            request.ContentType = "application/json;charset=UTF-8";
            byte[] body = Encoding.UTF8.GetBytes(json);
            // The length counts UTF-8 bytes, not characters. For example, "名" counts as 3.
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            return Read(request);
        }

        public string HTTPJsonGet(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Route(url));
            request.Method = "GET";
            return Read(request);
        }

        private static string Route(string url)
        {
            string root = Environment.GetEnvironmentVariable("MAP_API_ROOT");
            int i = url.IndexOf("://");
            // Without the variable, or for a URL with no "://", the address is used unchanged.
            if (string.IsNullOrEmpty(root) || i < 0)
            {
                return url;
            }
            // Everything after "://" is kept, so the original host becomes the first path segment
            // under the root. A trailing '/' on the root is trimmed so no double slash appears.
            return root.TrimEnd('/') + "/" + url.Substring(i + 3);
        }

        private static string Read(HttpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
