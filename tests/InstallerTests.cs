/*
 * Runs DownloadInstallerTask against a StandInServer and StartInstallerTask against the msiexec
 * program found first on PATH. The first test publishes an installer under a versioned path and
 * expects it at the path stored in INSTALLER_PATH. The second checks that an installer path
 * containing a space reaches msiexec intact.
 */
using System;
using System.IO;
using System.Threading;
using Mivolin.Common.IO;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Xunit;

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void TheInstallerOfTheVersionArrivesInANewDirectory()
        {
            using (var server = new StandInServer())
            {
                // Published under the 2.1.0 folder, so a VERSION_NUMBER of 2.1.0 finds it and
                // 2.2.0 does not.
                server.Publish("MivolinTerminalAdapter/2.1.0/Installer(MivolinTerminalAdapter).msi", "package 2.1.0");
                var task = ContainerBuilder.Build().Resolve<DownloadInstallerTask>();
                task.Values[ValueNames.VERSION_NUMBER] = "2.1.0";
                Assert.Equal(TaskResultType.Success, task.Execute().Result);
                // CleanUp runs before the file is read, so it must leave the downloaded installer
                // in place.
                task.CleanUp();
                Assert.Equal("package 2.1.0", File.ReadAllText(task.Values[ValueNames.INSTALLER_PATH]));

                task.Values[ValueNames.VERSION_NUMBER] = "2.2.0";
                // No file is published for 2.2.0, so the download fails and Execute returns Error
                // rather than throwing.
                Assert.Equal(TaskResultType.Error, task.Execute().Result);
            }
        }

        [Fact]
        public void MsiexecIsStartedWithTheInstallerPath()
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            var directory = Environment.CurrentDirectory;
            try
            {
                // The colon is the Unix PATH separator. The stubs bin folder goes first so its
                // programs are found before any others.
                Environment.SetEnvironmentVariable("PATH", Path.Combine(StandInServer.Stubs, "bin") + ":" + path);
                // A new, empty working directory means an Install_Log.txt from an earlier run
                // cannot satisfy the check below.
                Environment.CurrentDirectory = new FileManager().CreateTemporaryDirectory().FullName;
                var task = new StartInstallerTask(new ProcessStarter());
                // The space in the path checks that the path reaches the program as one argument.
                task.Values[ValueNames.INSTALLER_PATH] = "/tmp/a b/Installer(MivolinTerminalAdapter).msi";

                Assert.Equal(TaskResultType.Success, task.Execute().Result);
                // StartInstallerTask does not wait for the program, so the test polls for up to
                // 5000 ms until the log holds the path in single quotes.
                Assert.True(SpinWait.SpinUntil(() => File.Exists("Install_Log.txt") &&
                    File.ReadAllText("Install_Log.txt").Contains("'/tmp/a b/Installer(MivolinTerminalAdapter).msi'"), 5000));
            }
            finally
            {
                // PATH and the working directory are process-wide, so both are restored even when
                // an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.CurrentDirectory = directory;
            }
        }
    }
}
