/*
 * Drives one update pass. It resolves the update tasks from the container in a fixed order and
 * hands them to the task runner. It then stores the run time in the registry and logs the final
 * exit code.
 */
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using log4net;
using System;
using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Updater
{
    public class UpdateRunner
    {
        private ITaskRunner _taskRunner;
        /// <summary>
        /// Starts as a null logger; the Logger getter swaps in a real one on first use.
        /// </summary>
        private ILog _logger = NullLogger.Instance;
        /// <summary>
        /// Used only for the last-run time, and replaceable through the RegistryEditor setter.
        /// </summary>
        private IRegistryEditor _registryEditor = new RegistryEditor(); 

        public UpdateRunner()
        {
            TaskRunner = new TaskRunner(false, "Mivolin Terminal Adapter - Updater");
        }

        public ILog Logger
        {
            get
            {
                if (_logger.GetType() == typeof(NullLogger))
                    _logger =  new LogProvider().Logger;
                return _logger;
            }
        }

        public ITaskRunner TaskRunner
        {
            set { _taskRunner = value; }
        }

        public IRegistryEditor RegistryEditor
        {
            set { _registryEditor = value; }
        }

        public void RunUpdate()
        {
            Logger.InfoFormat("Updater: Starting update");

            // The telemetry check runs first and last; because the runner ends at the first
            // failure or stop, the last check runs only when no earlier task failed or stopped.
            var tasks = new List<ITask>
                {
                    IoC.Resolve<VerifyServerConnectivityTask>(), //Verify telemetry connectivity.
                    IoC.Resolve<ConfirmRunningAsAdminTask>(), //Verify Running as Admin.
                    IoC.Resolve<ConfirmUpdateNeededTask>(), //Check that the update is needed.
                    IoC.Resolve<ConfirmUpdateAllowedTask>(), //Check that the update is valid.
                    IoC.Resolve<DownloadInstallerTask>(),
                    IoC.Resolve<StartInstallerTask>(),
                    IoC.Resolve<VerifyServerConnectivityTask>()
                };

            _taskRunner.RunTasks(tasks);
            UpdateRunTime();
            Logger.InfoFormat("Updater: Updater Finished, ExitCode: {0}", Environment.ExitCode);
        }

        private void UpdateRunTime()
        {
            try
            {
                // Written even when the update failed; DateTime.ToString makes the format follow
                // the current culture.
                _registryEditor.SetRegistryValue(RegistryKeys.UPDATE_LAST_RUN_TIME, DateTime.Now.ToString());
            }
            catch(UnauthorizedAccessException access)
            {
                Logger.InfoFormat("Unable to update key: {0}", access.Message);
            }
        }
    }
}
// ncrunch: no coverage end
