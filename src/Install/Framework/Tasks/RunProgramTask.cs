/*
 * Launches one program without waiting for it and logs success once the start call returns; any
 * exception becomes a failed result built from the error message.
 */
using System;
using Mivolin.Common.Utility;

namespace Mivolin.Terminal.Adapter.Install.Framework.Tasks
{
    public class RunProgramTask : Task
    {
        private string _fileToRun;
        /// <summary>
        /// The default starter is kept only when the protected constructor is used; the public
        /// constructor replaces it with whatever is passed.
        /// </summary>
        private readonly IProcessStarter _processStarter = new ProcessStarter();

        public RunProgramTask(IProcessStarter processStarter)
        {
            _processStarter = processStarter;
        }

        protected RunProgramTask()
        {
        }

        public string FileToRun
        {
            get { return _fileToRun; }
            set { _fileToRun = value; }
        }

        #region ITask Members


        public override TaskResult Execute()
        {
            var result = Success();

            try
            {
                _processStarter.StartProcess(_fileToRun);
                LogSuccess();
            }
            catch (Exception e)
            {
                result = HandleTaskException(ErrorMessage(), e);
            }

            return result;
        }

        /// <summary>
        /// Virtual, so subclasses can change the wording of the failure and success messages.
        /// </summary>
        protected virtual string ErrorMessage()
        {
            return string.Format("An error occurred while trying to start the program '{0}' in a new process.", _fileToRun);
        }

        protected virtual void LogSuccess()
        {
            Log(string.Format("The command '{0}' was successfully started in a new process.", _fileToRun));
        }


        #endregion
    }
}
