/*
 * Runs a program with arguments, waits for it to exit and turns the exit code into the result. An
 * exit code of 0 is success. Any other code is an error that names the code. An exception from
 * starting the program becomes a failed result.
 */
using System;
using Mivolin.Common.Utility;

namespace Mivolin.Terminal.Adapter.Install.Framework.Tasks
{
    public class RunProgramWaitTask : Task
    {
        private string _arguments;
        private string _fileToRun;
	    private readonly IProcessStarter _processStarter = new ProcessStarter();

        public RunProgramWaitTask(IProcessStarter processStarter)
        {
            // A null starter keeps the default ProcessStarter created by the field initializer.
            if (processStarter != null) _processStarter = processStarter;
        }

        protected RunProgramWaitTask()
        {
        }

        public string FileToRun
        {
            get { return _fileToRun; }
            set { _fileToRun = value; }
        }

        /// <summary>
        /// Passed to the starter separately from FileToRun.
        /// </summary>
        public string Arguments
        {
            get { return _arguments; }
            set { _arguments = value; }
        }

        #region ITask Members

        public override TaskResult Execute()
        {
            var result = Success();

            try
            {
                var exitCode = _processStarter.StartProcessWait(_fileToRun, _arguments);
                // Example: an exit code of 3 gives an error saying the exit code was 3 instead of
                // 0, and no success is logged.
                if (exitCode != 0)
                    result = Error(ErrorMessageBadReturnCode(exitCode));
                else
                    LogSuccess();
            }
            catch (Exception e)
            {
                result = HandleTaskException(ErrorMessage(), e);
            }

            return result;
        }

        private string ErrorMessageBadReturnCode(int exitCode)
        {
            return string.Format("The program '{0}' did not run correctly. The exit code was {1} instead of 0. " +
                                 "Please see the msiexec install log for details.", _fileToRun, exitCode);
        }

        private string ErrorMessage()
        {
            return string.Format("An error occurred while trying to start the program '{0}' in a new process.", _fileToRun);
        }

        private void LogSuccess()
        {
            Log(string.Format("The file '{0}' was successfully started in a new process.", _fileToRun));
        }


        #endregion
    }
}
