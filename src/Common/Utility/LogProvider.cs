/*
 * Configures log4net and hands out the adapter's named logger. The parameterless constructor
 * leaves configuration as it is. The location constructor adds a file appender to the root logger,
 * so every logger in the default repository writes to that file.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Mivolin.Common.Utility
{
    public class LogProvider
    {
        private const string LOGGER_NAME = "Mivolin.Terminal.Adapter";

        public LogProvider()
        {
        }

        /// <summary>
        /// Sends everything logged to the file at the given location.
        /// </summary>
        public LogProvider(string location)
        {
            var appender = new FileAppender
                {
                    File = location,
                    AppendToFile = true,
                    Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline")
                };
            // The appender opens its file only once ActivateOptions runs, so it must come before
            // Configure.
            appender.ActivateOptions();
            // Each call adds another appender to the root logger, so building two providers with
            // locations sends every line to both files.
            BasicConfigurator.Configure(appender);
        }

        public ILog Logger
        {
            // LogManager returns the same logger for the same name, so repeated reads share one
            // instance.
            get { return LogManager.GetLogger(LOGGER_NAME); }
        }
    }
}
