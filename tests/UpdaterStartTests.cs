/*
 * Runs the whole updater once with the installed version equal to the published one. The test then
 * checks the exit code, that a last-run time was written to the registry, and that the log file
 * records the administrator check, the no-update decision and the finish.
 */
using System;
using System.IO;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Xunit;

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    public class UpdaterStartTests
    {
        [Fact]
        public void ARunWithNothingToUpdateLogsEachStepAndRecordsItsTime()
        {
            var registry = new RegistryEditor();
            using (var server = new StandInServer())
            {
                server.Publish("telemetry/success", "OK");
                server.Publish("MivolinTerminalAdapter/LatestVersion.txt", "2.1.0");
                registry.SetRegistryValue(RegistryKeys.INSTALLED_VERSION, "2.1.0");
                // Clearing the time first means the later NotEqual check can only pass if Main
                // wrote a new value.
                registry.SetRegistryValue(RegistryKeys.UPDATE_LAST_RUN_TIME, "");
                try
                {
                    UpdaterStart.Main();
                }
                finally
                {
                    // Sits in finally, so IoC.Initialise(null) runs even if Main throws, and
                    // before any assertion.
                    IoC.Initialise(null);
                }

                Assert.Equal(0, Environment.ExitCode);
                Assert.NotEqual("", registry.GetRegistryValue(RegistryKeys.UPDATE_LAST_RUN_TIME));
                // FileShare.ReadWrite lets the log be opened even while another handle still has
                // it open for writing.
                using (var log = new StreamReader(new FileStream(server.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    var logged = log.ReadToEnd();
                    Assert.Contains("The updater is running as an administrator.", logged);
                    Assert.Contains("No update is needed: version 2.1.0 is installed and is the latest.", logged);
                    Assert.Contains("Updater: Updater Finished, ExitCode: 0", logged);
                }
            }
        }
    }
}
