using log4net;
using log4net.Core;
using log4net.Repository;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// A logger that writes nothing: it lives in a log4net repository of its own, with every level turned off.
    /// </summary>
    public class NullLogger : LogImpl
    {
        public static readonly NullLogger Instance = new NullLogger(LogManager.CreateRepository(typeof(NullLogger).FullName));

        private NullLogger(ILoggerRepository repository)
            : base(repository.GetLogger(typeof(NullLogger).FullName))
        {
            repository.Threshold = Level.Off;
        }
    }
}
