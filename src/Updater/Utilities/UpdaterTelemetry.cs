/*
 * Builds the header collection that describes this machine to the telemetry endpoints: mid and
 * tid, operating system, CLR version and installed .NET Framework versions. Each group is
 * collected in its own try block and writes "Error" values when it fails, so one failing source
 * does not keep the others from being added.
 */
using System;
using System.Collections.Specialized;
using log4net;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class UpdaterTelemetry : IUpdaterTelemetry
    {
        /// <summary>
        /// Header names for the operating system details.
        /// </summary>
        private const string OS_VERSION = "OS-Version";
        private const string OS_SERVICE_PACK = "OS-ServicePack";
        private const string OS_PLATFORM = "OS-Platform";

        private readonly IMivolinConfigurationProvider config;
        private readonly IRegistryEditor registryEditor;
        private readonly ITelemetryUtils telemetryUtils;
        private readonly ILog logger;

        /// <summary>
        /// All dependencies come from the container; the logger is the instance registered by the
        /// logging facility.
        /// </summary>
        public UpdaterTelemetry(IMivolinConfigurationProvider config, IRegistryEditor registryEditor, ITelemetryUtils telemetryUtils, ILog logger)
        {
            this.config = config;
            this.registryEditor = registryEditor;
            this.telemetryUtils = telemetryUtils;
            this.logger = logger;
        }

        /// <summary>
        /// Called in the VerifyServerConnectivityTask constructor, which keeps the returned
        /// collection and later adds error headers to it.
        /// </summary>
        public NameValueCollection CreateTelemetryHeaders()
        {
            var telemetryHeaders = new NameValueCollection();

            AddMidTidHeaders(telemetryHeaders);
            AddOperatingSystemHeaders(telemetryHeaders);

            try
            {
                telemetryHeaders.Add("CLR-Version", Environment.Version.ToString());
            }
            catch (Exception exception)
            {
                logger.Info("Could not create updater telemetry headers for CLR", exception);
                telemetryHeaders.Add("CLR-Version", "Error");
            }

            try
            {
                // The reported versions are joined with commas into one header value.
                telemetryHeaders.Add("Dot-NET-Frameworks",
                    string.Join(",", telemetryUtils.GetAvailableDotNetFrameworkVersions().ToArray()));
            }
            catch (Exception exception)
            {
                logger.Info("Could not create updater telemetry headers for .NETFramework versions", exception);
                telemetryHeaders.Add("Dot-NET-Frameworks", "Error");
            }

            return telemetryHeaders;
        }

        private void AddMidTidHeaders(NameValueCollection telemetryHeaders)
        {
            try
            {
                // Sources are tried in order: configured shared pairs, then the registry list,
                // then the single configured merchant and terminal IDs.
                var sharedMidTids = config.SharedMidTids;

                // Null and empty both count as not configured.
                if (sharedMidTids == null || sharedMidTids.Count == 0)
                {
                    sharedMidTids = registryEditor.GetRegistryValues(RegistryKeys.SHARED_MID_AND_TIDS);
                }

                if (sharedMidTids == null || sharedMidTids.Count == 0)
                {
                    telemetryHeaders.Add("Mivolin-Mid", config.MerchantID);
                    telemetryHeaders.Add("Mivolin-Tid", config.TerminalID);
                }
                else
                {
                    var mids = "";
                    var tids = "";
                    foreach (var sharedMidTid in sharedMidTids)
                    {
                        // Each entry is expected as "mid,tid"; entries without a comma are skipped
                        // and only the first two fields are used. Example: " M1,T1 " and "M2,T2"
                        // give mid "M1,M2" and tid "T1,T2".
                        var midTid = sharedMidTid.Value.Trim();
                        if (midTid.Length > 0 && midTid.Contains(","))
                        {
                            mids += midTid.Split(',')[0] + ",";
                            tids += midTid.Split(',')[1] + ",";
                        }
                    }
                    // When no entry is usable, the configured IDs are used instead, each with a
                    // trailing comma so the trimming below treats both paths alike.
                    if (mids == "" && tids == "")
                    {
                        mids = config.MerchantID + ",";
                        tids = config.TerminalID + ",";
                    }
                    // Removes the trailing comma left by the loop.
                    telemetryHeaders.Add("Mivolin-Mid", mids.Substring(0, mids.Length - 1));
                    telemetryHeaders.Add("Mivolin-Tid", tids.Substring(0, tids.Length - 1));
                }
            }
            catch (Exception exception)
            {
                logger.Info("Could not create updater telemetry headers for Mid/Tid", exception);
                telemetryHeaders.Add("Mivolin-Mid", "Error");
                telemetryHeaders.Add("Mivolin-Tid", "Error");
            }
        }


        /// <summary>
        /// Returns the same collection it was given.
        /// </summary>
        private NameValueCollection AddOperatingSystemHeaders(NameValueCollection telemetryHeaders)
        {
            try
            {
                // Only InvalidOperationException is handled here, which Environment.OSVersion
                // throws when the version cannot be obtained.
                var osVersion = Environment.OSVersion;
                telemetryHeaders.Add(OS_VERSION, osVersion.VersionString);
                telemetryHeaders.Add(OS_PLATFORM, osVersion.Platform.ToString());
                telemetryHeaders.Add(OS_SERVICE_PACK, osVersion.ServicePack);
            }
            catch (InvalidOperationException exception)
            {
                logger.Info("Could not extract operating system properties from Environment.OSVersion", exception);
                telemetryHeaders.Add(OS_VERSION, "Error");
                telemetryHeaders.Add(OS_PLATFORM, "Error");
                telemetryHeaders.Add(OS_SERVICE_PACK, "Error");
            }

            return telemetryHeaders;
        }
    }
}
