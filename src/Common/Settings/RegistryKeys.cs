namespace Mivolin.Common.Settings
{
    /// <summary>
    /// The names of the values under the adapter's registry key.
    /// </summary>
    public class RegistryKeys
    {
        public const string INTEGRATION_SERVER_URL = "IntegrationServerUrl";
        public const string UPDATE_LAST_RUN_TIME = "UpdateLastRunTime";
        public const string UPDATE_SERVICE_LOGGING_FILE_LOCATION = "UpdateServiceLoggingFileLocation";
        public const string INSTALLED_VERSION = "Version";
        /// <summary>A subkey whose values each hold "mid,tid".</summary>
        public const string SHARED_MID_AND_TIDS = "SharedMidAndTids";
    }
}
