/*
 * Calls a telemetry endpoint with machine details sent as headers, and when the call succeeds it
 * may rewrite the integration server URL stored in the registry. The constructor captures the
 * headers, both endpoint URLs and the current registry value, so Execute works from that snapshot.
 * If the call fails, the exception's type and message are added to the headers and a fallback
 * endpoint is tried; a failure there is only logged. The result is always success, so this task
 * never stops the run.
 */
using System;
using Mivolin.Common.Network;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class VerifyServerConnectivityTask : Task
    {
        readonly IUpdaterTelemetry _updaterTelemetry;
        readonly ITextDownloader _textDownloader;
        readonly IRegistryEditor _registryEditor;
        readonly System.Collections.Specialized.NameValueCollection telemetryHeaders;
        string _updateSuccessUrl;
        string _updateFailureUrl;
        string _currentIntegrationServer;

        public VerifyServerConnectivityTask(IUpdaterTelemetry updaterTelemetry, ITextDownloader textDownloader, IRegistryEditor registryEditor)
        {
            _updaterTelemetry = updaterTelemetry;
            _textDownloader = textDownloader;
            _registryEditor = registryEditor;
            telemetryHeaders = _updaterTelemetry.CreateTelemetryHeaders();
            _updateSuccessUrl = IntegrationServers.TELEMETRY_SUCCESS;
            _updateFailureUrl = IntegrationServers.TELEMETRY_FALLBACK; 
            // Read once here; Execute compares against this stored value, not a fresh registry
            // read.
            _currentIntegrationServer = _registryEditor.GetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL);
        }

        public override TaskResult Execute()
        {
            Log(string.Format("Update primary telemetry URL is configured to [{0}].", _updateSuccessUrl));
            Log(string.Format("Update fallback URL is configured to [{0}].", _updateFailureUrl));
            Log(string.Format("Current integration URL is configured to [{0}].", _currentIntegrationServer));
            try
            {
                _textDownloader.DownloadText(_updateSuccessUrl, telemetryHeaders);
                // The registry changes only when the primary request succeeded and the stored URL
                // contains this host text; the new value is a fixed server constant.
                if (_currentIntegrationServer.Contains("integration.payments.example"))
                {
                    _registryEditor.SetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL,
                        IntegrationServers.PRE_AUGUST2018_PRODUCTION);
                    Log(string.Format("Successfully changed integration URL from [{0}] to [{1}].",
                        _currentIntegrationServer, IntegrationServers.PRE_AUGUST2018_PRODUCTION));
                }
                else
                {
                    Log(string.Format("Did not change integration URL from [{0}].", _currentIntegrationServer));
                }
            }
            catch (Exception exception)
            {
                // These headers are added to the collection built in the constructor, so a later
                // Execute on the same instance still carries them.
                telemetryHeaders.Add("Error-Class", exception.GetType().Name);
                telemetryHeaders.Add("Error-Message", exception.Message);
                try
                {
                    Log(string.Format("Error hitting telemetry endpoint, error was: {0}", exception.Message));
                    _textDownloader.DownloadText(_updateFailureUrl, telemetryHeaders);
                }
                catch (Exception e)
                {
                    Log(string.Format("Error hitting fallback endpoint, error was: {0}", e.Message));
                }
            }
            return new TaskResult(TaskResultType.Success);
        }
    }
}
