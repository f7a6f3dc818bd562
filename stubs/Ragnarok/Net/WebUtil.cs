// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System.IO;
using System.Net;
using System.Text;

namespace Ragnarok.Net
{
    public static class WebUtil
    {
        /// <summary>
        /// HTTP GET of url; the body decoded with encoding (UTF-8 when null). Throws on failure.
        /// The two object arguments are passed as null by the program and are not used.
        /// </summary>
        public static string RequestHttpText(string url, object param, object cookie, Encoding encoding)
        {
            using (var client = new WebClient())
            {
                // A byte order mark, when present, is dropped (and names the encoding).
                using (var reader = new StreamReader(new MemoryStream(client.DownloadData(url)), encoding ?? Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }
    }
}
