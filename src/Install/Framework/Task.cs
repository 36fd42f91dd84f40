/*
 * Gives every task a value dictionary and a logger, plus helpers that build TaskResults. Success
 * carries no message. Error logs its text and returns it. HandleTaskException logs the exception
 * and appends its message to the text.
 */
using System;
using System.Collections.Generic;
using log4net;
using Mivolin.Common.Utility;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    /// <summary>
    /// The base of every task: the values the runner hands on, and the logger the container injects.
    /// </summary>
    public abstract class Task : ITask
    {
        private IDictionary<string, string> _values = new Dictionary<string, string>();
        /// <summary>
        /// The logger starts as NullLogger.Instance, so a task created without the container, as in
        /// the tests, can log before anything is injected.
        /// </summary>
        private ILog _logger = NullLogger.Instance;

        public IDictionary<string, string> Values
        {
            get { return _values; }
            // The setter keeps the given dictionary itself rather than a copy, so the task and
            // whoever set it share one instance.
            set { _values = value; }
        }

        public ILog Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        public abstract TaskResult Execute();

        /// <summary>
        /// Does nothing unless a task overrides it.
        /// </summary>
        public virtual void CleanUp()
        {
        }

        protected TaskResult Success()
        {
            return new TaskResult(TaskResultType.Success);
        }

        protected TaskResult Error(string message)
        {
            _logger.Error(message);
            return new TaskResult(TaskResultType.Error, message);
        }

        protected TaskResult HandleTaskException(string message, Exception e)
        {
            _logger.Error(message, e);
            // For example, "An error occurred while downloading the file 'x'." with an exception
            // message "Not found" gives "An error occurred while downloading the file 'x'. Not
            // found".
            return new TaskResult(TaskResultType.Error, string.Format("{0} {1}", message, e.Message));
        }

        protected void Log(string message)
        {
            _logger.Info(message);
        }
    }
}
