using System.Collections.Specialized;
using System.Net;

namespace Mivolin.Common.Network
{
    public interface ITextDownloader
    {
        string DownloadText(string url, NameValueCollection headers);
    }

    public class TextDownloader : ITextDownloader
    {
        /// <summary>
        /// Gets the text at the address, sending the given headers; a failure throws.
        /// </summary>
        public string DownloadText(string url, NameValueCollection headers)
        {
            using (var client = new WebClient())
            {
                client.Headers.Add(headers);
                return client.DownloadString(url);
            }
        }
    }
}
