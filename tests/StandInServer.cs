using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Mivolin.Common.IO;
using Mivolin.Common.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    /// <summary>
    /// Runs stubs/server.py on the port that the tests' App.config names, serving a new, empty data folder,
    /// and names a new log file in the registry for the next container that ContainerBuilder builds.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public static readonly string Stubs = FindStubs(AppDomain.CurrentDomain.BaseDirectory);
        private readonly string _data = new FileManager().CreateTemporaryDirectory().FullName;
        private readonly Process _process;
        public readonly string LogFile;

        public StandInServer()
        {
            LogFile = _data + ".log";
            new RegistryEditor().SetRegistryValue(RegistryKeys.UPDATE_SERVICE_LOGGING_FILE_LOCATION, LogFile);
            _process = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" 8518 \"{1}\"", Path.Combine(Stubs, "server.py"), _data))
                { UseShellExecute = false, RedirectStandardOutput = true });
            for (var tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 8518).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (tries == 50) throw;
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        public void Publish(string path, string content)
        {
            var file = Path.Combine(_data, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        /// <summary>Stops the server and returns all that it printed of the requests it received.</summary>
        public string Stop()
        {
            Dispose();
            return _process.StandardOutput.ReadToEnd();
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
        }

        private static string FindStubs(string directory)
        {
            var stubs = Path.Combine(directory, "stubs");
            return Directory.Exists(stubs) ? stubs : FindStubs(Path.GetDirectoryName(directory.TrimEnd('/')));
        }
    }
}
