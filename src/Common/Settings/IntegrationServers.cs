/*
 * Builds the absolute addresses that the updater contacts: installer downloads, the latest-version
 * text, the selective-update XML and the two telemetry endpoints. Each address is a server root
 * plus a path. The root is replaced by the configured PaymentsServerUrl when that setting is
 * non-empty.
 */
using System.Configuration;

namespace Mivolin.Common.Settings
{
    /// <summary>
    /// The payments servers' addresses. The appSettings entry PaymentsServerUrl, where set, takes the place of
    /// every production server that the updater reaches.
    /// </summary>
    public static class IntegrationServers
    {
        /// <summary>
        /// This is declared first because static fields initialise in textual order. The Address
        /// calls below read it, so if it were moved lower it would still be null and every root
        /// would stay the production one.
        /// </summary>
        private static readonly string PaymentsServerUrl = ConfigurationManager.AppSettings["PaymentsServerUrl"];

        public static readonly string INSTALLER_DOWNLOADS = Address("https://integrationdownloads.payments.example/", "MivolinTerminalAdapter/");
        /// <summary>
        /// The two addresses below build on INSTALLER_DOWNLOADS, so they follow the same override.
        /// </summary>
        public static readonly string LATEST_VERSION = INSTALLER_DOWNLOADS + "LatestVersion.txt";
        public static readonly string SELECTIVE_UPDATE = INSTALLER_DOWNLOADS + "SelectiveUpdate.xml";
        public static readonly string TELEMETRY_SUCCESS = Address("https://telemetry.payments.example/", "telemetry/success");
        public static readonly string TELEMETRY_FALLBACK = Address("https://telemetryfallback.payments.example/", "telemetry/fallback");
        /// <summary>
        /// This is a constant, so it never goes through Address and ignores PaymentsServerUrl.
        /// TelemetryTests expect a successful check-in to write it into the registry's
        /// IntegrationServerUrl.
        /// </summary>
        public const string PRE_AUGUST2018_PRODUCTION = "https://integration-pre2018.payments.example/";

        private static string Address(string productionServer, string path)
        {
            // The root and path are joined by plain concatenation, so an override needs its own
            // trailing slash. Without one, the path runs straight into the host part.
            return (string.IsNullOrEmpty(PaymentsServerUrl) ? productionServer : PaymentsServerUrl) + path;
        }
    }
}
