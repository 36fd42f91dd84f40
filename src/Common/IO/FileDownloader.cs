/*
 * Saves the resource at a URL to a local file with a WebClient that is disposed after each
 * download; DownloadFileTask takes it through IFileDownloader.
 */
using System.Net;

namespace Mivolin.Common.IO
{
    public interface IFileDownloader
    {
        void DownloadFile(string url, string fileName);
    }

    public class FileDownloader : IFileDownloader
    {
        public void DownloadFile(string url, string fileName)
        {
            using (var client = new WebClient())
                client.DownloadFile(url, fileName);
        }
    }
}
