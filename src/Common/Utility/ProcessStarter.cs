/*
 * Starts external programs directly, without the shell. One method splits a full command line into
 * program and arguments and returns at once. The other waits for the program and returns its exit
 * code.
 */
using System.Diagnostics;

namespace Mivolin.Common.Utility
{
    public interface IProcessStarter
    {
        void StartProcess(string commandLine);
        int StartProcessWait(string file, string arguments);
    }

    public class ProcessStarter : IProcessStarter
    {
        /// <summary>
        /// Starts a whole command line, the program first (in quotes where it holds spaces), without waiting.
        /// </summary>
        public void StartProcess(string commandLine)
        {
            commandLine = commandLine.Trim();
            // With a leading quote the program ends just after the closing quote: for "\"C:\\My
            // App\\x.exe\" /q" the program is C:\My App\x.exe and the arguments are /q. Otherwise
            // it ends at the first space: "msiexec /i a.msi" gives msiexec and "/i a.msi".
            var programEnd = commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) + 1 : commandLine.IndexOf(' ');
            // If there is no space, or an opening quote has no closing quote (IndexOf gives -1,
            // plus 1 is 0), the whole line is taken as the program.
            if (programEnd <= 0) programEnd = commandLine.Length;
            // Dispose only releases the Process handle; the started program keeps running.
            Start(commandLine.Substring(0, programEnd).Trim('"'), commandLine.Substring(programEnd).Trim()).Dispose();
        }

        public int StartProcessWait(string file, string arguments)
        {
            using (var process = Start(file, arguments))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static Process Start(string file, string arguments)
        {
            // With UseShellExecute off, the file must be an executable, which is looked up on
            // PATH; document associations are not used.
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
        }
    }
}
