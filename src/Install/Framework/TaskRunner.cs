/*
 * Runs install tasks in order, handing each one the shared key/value dictionary so earlier tasks
 * can pass data to later ones. The result of each task decides what happens next. A stop or
 * failure is reported and ends the run. A warning is reported and the run continues. Any returned
 * values are merged in for the next task. Reports go to a message box when popups are enabled, and
 * always to the Windows event log under the program name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public class TaskRunner : ITaskRunner
    {
        private readonly bool _displayPopups;
        private readonly string _programName;

        /// <summary>
        /// Replaced by a new merged dictionary whenever a task returns values; a task sees only the
        /// reference it was handed before it ran.
        /// </summary>
        private IDictionary<string, string> _values = new Dictionary<string, string>();

        public TaskRunner(bool displayPopups, string programName)
        {
            _displayPopups = displayPopups;
            _programName = programName;
        }

        public IDictionary<string, string> Values
        {
            get { return _values; }
        }

        public void RunTasks(IList<ITask> tasks)
        {
            Environment.ExitCode = 0;
            foreach (var task in tasks)
            {
                task.Values = _values;
                
                var taskResult = RunTask(task);
                // Clean-up runs before the result is inspected, so it also happens after failures
                // and stops.
                RunTaskCleanUp(task);

                if (taskResult.Stopped)
                    NotifyStop(taskResult.Message);

                if (taskResult.Failed)
                    NotifiyError(taskResult.Message);

                // This check comes before the warning and merge steps, so a failing or stopped
                // task's warning and returned values are ignored.
                if (taskResult.Failed || taskResult.Stopped) break;

                if (taskResult.HasWarning)
                    NotifiyWarning(taskResult.Message);

                // Later dictionaries win on duplicate keys, so a returned value overwrites an
                // existing entry of the same name.
                if (taskResult.Values != null)
                    _values = MergeValues(Values, taskResult.Values);
            }
        }

        #region Notify Methods
        public void NotifyStop(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            EventLog.WriteEntry(_programName, message);
        }

        #endregion

        private TaskResult RunTask(ITask task)
        {
            return task.Execute();
        }

        #region Notify Methods
        public void NotifiyWarning(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            EventLog.WriteEntry(_programName, message, EventLogEntryType.Warning);
        }

        public void NotifiyError(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            EventLog.WriteEntry(_programName, message, EventLogEntryType.Error);
            // Only errors change the exit code; stops and warnings leave it as it was.
            Environment.ExitCode = 1;
        }
        #endregion

        private void RunTaskCleanUp(ITask task)
        {
            try
            {
                // Any exception from clean-up is discarded, so it cannot change the task's result
                // or halt the run.
                task.CleanUp();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Example: merging {a:1, b:2} with {b:3} gives a new dictionary {a:1, b:3}, and the inputs
        /// are not modified.
        /// </summary>
        public static IDictionary<TKey, TValue> MergeValues<TKey, TValue>(params IDictionary<TKey, TValue>[] dictionaries)
        {
            var mergedValues = new Dictionary<TKey, TValue>();
            foreach (var dictionary in dictionaries)
            {
                foreach (var keyValuePair in dictionary)
                    mergedValues[keyValuePair.Key] = keyValuePair.Value;
            }
            return mergedValues;
        }
    }
}
