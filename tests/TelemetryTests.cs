/*
 * Tests the check-in made by VerifyServerConnectivityTask and the Mivolin-Mid and Mivolin-Tid
 * headers built by UpdaterTelemetry. Each check-in test writes IntegrationServerUrl to the
 * registry and resolves the task from a newly built container. It then reads the requests the
 * StandInServer printed and checks what the registry holds afterwards. The theory puts shared
 * pairs in a config object and in the registry subkey, then checks which values the headers carry.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Xunit;

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    public class TelemetryTests
    {
        /// <summary>
        /// Writes under HKEY_LOCAL_MACHINE, so these tests need rights to change that key.
        /// </summary>
        private readonly RegistryEditor _registry = new RegistryEditor();

        /// <summary>
        /// Stop kills the server before its output is read, so the output is complete. The caller's
        /// using block later disposes again, which is harmless once the process has exited.
        /// </summary>
        private string CheckIn(StandInServer server, string integrationServerUrl)
        {
            _registry.SetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL, integrationServerUrl);
            // A new container is built for each check-in, after StandInServer has written the log
            // file location to the registry.
            var result = ContainerBuilder.Build().Resolve<VerifyServerConnectivityTask>().Execute();
            Assert.Equal(TaskResultType.Success, result.Result);
            return server.Stop();
        }

        [Fact]
        public void ACheckInMovesAnOldIntegrationUrlAndLeavesAnyOther()
        {
            using (var server = new StandInServer())
            {
                server.Publish("telemetry/success", "OK");
                // An address on the integration host is expected to be rewritten to
                // PRE_AUGUST2018_PRODUCTION after a successful check-in.
                var received = CheckIn(server, "https://integration.payments.example/terminal");
                Assert.Contains("GET /telemetry/success", received);
                Assert.Contains("Mivolin-Mid: 900000000000001", received);
                Assert.Contains("Mivolin-Tid: 90000001", received);
                // Only the header names are checked here, since their values depend on the
                // machine.
                Assert.Contains("CLR-Version: ", received);
                Assert.Contains("Dot-NET-Frameworks: ", received);
                Assert.Equal(IntegrationServers.PRE_AUGUST2018_PRODUCTION, _registry.GetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL));
            }
            using (var server = new StandInServer())
            {
                server.Publish("telemetry/success", "OK");
                // An address on any other host is expected to stay as it was.
                CheckIn(server, "https://elsewhere.example/terminal");
                Assert.Equal("https://elsewhere.example/terminal", _registry.GetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL));
            }
        }

        [Fact]
        public void WhenThePrimaryAddressFailsTheFallbackHearsWhyAndNothingIsMoved()
        {
            using (var server = new StandInServer())
            {
                // Only the fallback path is published, so the request to telemetry/success fails,
                // here with a WebException.
                server.Publish("telemetry/fallback", "OK");
                var received = CheckIn(server, "https://integration.payments.example/terminal");
                // The output is cut at the fallback request, so the checks below apply to that
                // request and not to the failed first one.
                var fallback = received.Substring(received.IndexOf("GET /telemetry/fallback"));
                Assert.Contains("Mivolin-Mid: 900000000000001", fallback);
                Assert.Contains("Error-Class: WebException", fallback);
                Assert.Contains("Error-Message: ", fallback);
                // After a failed primary check-in, even an integration-host address is left
                // unchanged.
                Assert.Equal("https://integration.payments.example/terminal", _registry.GetRegistryValue(RegistryKeys.INTEGRATION_SERVER_URL));
            }
        }

        private class Config : IMivolinConfigurationProvider
        {
            public string MerchantID { get { return "M"; } }
            public string TerminalID { get { return "T"; } }
            /// <summary>
            /// Settable, so each theory case supplies its own pairs.
            /// </summary>
            public IDictionary<string, string> SharedMidTids { get; set; }
        }

        /// <summary>
        /// Entries take the form name=mid,tid and are separated by a pipe. Row one: config pairs
        /// give mid 1,2 and tid 10,20 with the space around b trimmed, and the registry pair is
        /// ignored. Row two: with no config pairs, the valid registry pair c gives 3 and 30, and
        /// d=bad is skipped. Rows three and four: with nothing valid anywhere, the terminal's own M
        /// and T are used. Row five: a config entry with no value makes both headers Error.
        /// </summary>
        [Theory]
        [InlineData("a=1,10|b= 2,20 ", "c=3,30", "1,2", "10,20")]
        [InlineData("", "c=3,30|d=bad", "3", "30")]
        [InlineData("", "", "M", "T")]
        [InlineData("a=bad|b=", "", "M", "T")]
        [InlineData("a", "", "Error", "Error")]
        public void MidAndTidHeadersComeFromConfigThenRegistryThenThisTerminal(string config, string registry, string mid, string tid)
        {
            // This is the same path RegistryEditor reads, so GetRegistryValues sees the entries
            // written here.
            const string sharedMidTidsKey = @"SOFTWARE\Mivolin\Terminal Adapter\" + RegistryKeys.SHARED_MID_AND_TIDS;
            try
            {
                // An empty registry string writes nothing, leaving the subkey absent.
                foreach (var entry in Parse(registry))
                    Registry.LocalMachine.CreateSubKey(sharedMidTidsKey).SetValue(entry.Key, entry.Value);
                // The real RegistryEditor and TelemetryUtils are used, so the registry entries
                // written above take part; NullLogger keeps the run silent.
                var headers = new UpdaterTelemetry(new Config { SharedMidTids = Parse(config) }, _registry, new TelemetryUtils(), NullLogger.Instance)
                    .CreateTelemetryHeaders();
                Assert.Equal(mid, headers["Mivolin-Mid"]);
                Assert.Equal(tid, headers["Mivolin-Tid"]);
            }
            finally
            {
                // Runs even when an assertion fails; false means a missing subkey raises no error.
                Registry.LocalMachine.DeleteSubKeyTree(sharedMidTidsKey, false);
            }
        }

        /// <summary>
        /// Turns "a=1,10|b=2,20" into a mapped to 1,10 and b mapped to 2,20; empty entries between
        /// pipes are skipped.
        /// </summary>
        private static IDictionary<string, string> Parse(string entries)
        {
            var values = new Dictionary<string, string>();
            foreach (var entry in entries.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
                values[entry.Split('=')[0]] = entry.Contains("=") ? entry.Split('=')[1] : null;
            return values;
        }
    }
}
