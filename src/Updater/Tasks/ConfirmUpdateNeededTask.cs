/*
 * Compares the installed version in the registry with the version text on the downloads server.
 * The run continues only when the server's version is newer, and that version is handed on under
 * ValueNames.VERSION_NUMBER.
 */
using System;
using System.Collections.Specialized;
using Mivolin.Common.Network;
using Mivolin.Common.Settings;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class ConfirmUpdateNeededTask : Task
    {
        private readonly ITextDownloader _textDownloader;
        private readonly IRegistryEditor _registryEditor;

        public ConfirmUpdateNeededTask(ITextDownloader textDownloader, IRegistryEditor registryEditor)
        {
            _textDownloader = textDownloader;
            _registryEditor = registryEditor;
        }

        public override TaskResult Execute()
        {
            try
            {
                var installedVersion = _registryEditor.GetRegistryValue(RegistryKeys.INSTALLED_VERSION);
                // Trim removes surrounding whitespace, such as a trailing newline, before the text
                // is parsed and passed on.
                var latestVersion = _textDownloader.DownloadText(IntegrationServers.LATEST_VERSION, new NameValueCollection()).Trim();
                Log(string.Format("Installed version is [{0}], latest version is [{1}].", installedVersion, latestVersion));

                // The values are compared as System.Version, not as strings, so 2.10.0 counts as
                // newer than 2.9.0. Installed 2.1.0 against latest 2.1.0 gives Stop, while latest
                // 2.2.0 continues. A missing component counts as lower, so installed 2.1 against
                // latest 2.1.0 also continues. An empty installed value or non-numeric text makes
                // new Version throw, which ends in Error.
                if (new Version(latestVersion) <= new Version(installedVersion))
                {
                    var message = string.Format("No update is needed: version {0} is installed and is the latest.", installedVersion);
                    Log(message);
                    return new TaskResult(TaskResultType.Stop, message);
                }

                var result = Success();
                // FrameworkTests shows a task's result values reaching the next task.
                // InstallerTests shows DownloadInstallerTask reading VERSION_NUMBER.
                result.Values[ValueNames.VERSION_NUMBER] = latestVersion;
                return result;
            }
            catch (Exception e)
            {
                return HandleTaskException("An error occurred while checking whether an update is needed.", e);
            }
        }
    }
}
