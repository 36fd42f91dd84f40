/*
 * Downloads the installer package for the version held in the shared values into a new temporary
 * directory, then records the file's location for the install step.
 */
using System.IO;
using Mivolin.Common.IO;
using Mivolin.Common.Settings;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class DownloadInstallerTask : DownloadFileTask
    {
        public DownloadInstallerTask()
        {
            DestinationDirectory = new FileManager().CreateTemporaryDirectory();
        }

        public override TaskResult Execute()
        {
            // The version number must already be in Values; the URL is the downloads base, then
            // the version, a slash and the package name.
            FileToDownload = string.Format("{0}{1}/{2}", IntegrationServers.INSTALLER_DOWNLOADS, Values[ValueNames.VERSION_NUMBER], "Installer(MivolinTerminalAdapter).msi");
            return base.Execute();
        }

        public override void CleanUp()
        {
            // Clean-up runs after Execute even when the download failed, so the path is recorded
            // regardless; the file name is the last segment of the download URL.
            Values[ValueNames.INSTALLER_PATH] = DestinationDirectory.FullName + Path.DirectorySeparatorChar + Path.GetFileName(FileToDownload);
        }
    }
}
