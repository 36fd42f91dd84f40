/*
 * Downloads one URL into a chosen directory, keeping the URL's last path segment as the file name.
 * It turns success, or any exception from the download, into a TaskResult. FileToDownload and
 * DestinationDirectory must both be set before Execute.
 */
using System;
using System.IO;
using Mivolin.Common.IO;

namespace Mivolin.Terminal.Adapter.Install.Framework.Tasks
{
    public class DownloadFileTask : Task
    {
        private string _fileToDownload;
        private DirectoryInfo _destinationDirectory;
        /// <summary>
        /// Defaults to the WebClient downloader; the write-only property below replaces it.
        /// </summary>
        private IFileDownloader _fileDownloader = new FileDownloader();

        public string FileToDownload
        {
            get { return _fileToDownload; }
            set { _fileToDownload = value; }
        }

        public DirectoryInfo DestinationDirectory
        {
            get { return _destinationDirectory; }
            set { _destinationDirectory = value; }
        }

        public IFileDownloader FileDownloader
        {
            set { _fileDownloader = value; }
        }

        public override TaskResult Execute()
        {
            // For ".../2.1.0/Installer(MivolinTerminalAdapter).msi" and the directory /tmp/x, the
            // destination is /tmp/x/Installer(MivolinTerminalAdapter).msi. This line is outside
            // the try, so a null DestinationDirectory throws out of Execute instead of producing
            // an Error.
            var destination = Path.Combine(_destinationDirectory.FullName, Path.GetFileName(_fileToDownload));
            try
            {
                _fileDownloader.DownloadFile(_fileToDownload, destination);
                Log(string.Format("The file '{0}' was downloaded to '{1}'.", _fileToDownload, destination));
                return Success();
            }
            catch (Exception e)
            {
                // Any download failure, such as an unknown address or an unwritable directory,
                // becomes an Error result whose message ends with the exception's message.
                return HandleTaskException(string.Format("An error occurred while downloading the file '{0}'.", _fileToDownload), e);
            }
        }
    }
}
