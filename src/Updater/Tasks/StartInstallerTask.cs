/*
 * Builds an msiexec command line for the downloaded package and starts it without waiting for it
 * to finish.
 */
using Mivolin.Common.IO;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class StartInstallerTask : RunProgramTask
    {
        public StartInstallerTask(IProcessStarter processStarter)
            : base(processStarter)
        {
        }

        public override TaskResult Execute()
        {
            // /qn runs with no user interface, /l*v+ appends a verbose log to Install_Log.txt, and
            // /i installs the package at INSTALLER_PATH.
            FileToRun =
                string.Format(@"msiexec.exe /qn /l*v+ ""Install_Log.txt"" /i ""{0}""", Values[ValueNames.INSTALLER_PATH]);
            return base.Execute();
        }
    }
}
