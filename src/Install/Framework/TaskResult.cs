using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    /// <summary>
    /// This class represents the output from a Task.
    /// </summary>
    public class TaskResult
    {
        private readonly string _message;
        private readonly TaskResultType _result;
        /// <summary>
        /// Created empty with every result, so Values is never null; the dictionary is returned
        /// itself rather than a copy, and callers may add entries after construction.
        /// </summary>
        private readonly IDictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskResult" /> class.
        /// TaskResults must have a message if they are in a failure state.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="message">The message.</param>
        public TaskResult(TaskResultType result, string message)
        {
            // This constructor accepts any message for any result type, including null.
            _result = result;
            _message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskResult" /> class.
        /// TaskResults must have a message if they are in a failure state.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="TaskResultException">You must specify a message unless task was completed successfully.</exception>
        public TaskResult(TaskResultType result)
        {
            // Only Success may omit a message; any other result type throws here, so Message is
            // null only for Success built through this constructor.
            if (result != TaskResultType.Success)
                throw new TaskResultException("You must specify a message unless task was completed successfully.");
            _result = result;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public TaskResultType Result
        {
            get { return _result; }
        }

        /// <summary>
        /// Did this result fail?
        /// </summary>
        public bool Failed
        {
            // Only Error counts as failure; Warning and Stop leave this false, so callers must
            // check HasWarning and Stopped separately.
            get { return _result == TaskResultType.Error; }
        }

        /// <summary>
        /// Does this result carry a warning?
        /// </summary>
        public bool HasWarning
        {
            get { return _result == TaskResultType.Warning; }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public IDictionary<string, string> Values
        {
            get { return _values; }
        }

        public bool Stopped
        {
            // Stop is its own state, apart from Error, so a stopped result reports Failed as
            // false.
            get { return _result == TaskResultType.Stop; }
        }
    }
}
