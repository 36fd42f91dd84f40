/*
 * When the container adds this facility, it reads the log file location from the registry, expands
 * environment variables such as %TEMP% in it, and registers the resulting logger as the ILog
 * instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel.Facilities;
using log4net;
using Mivolin.Common.Utility;
using Mivolin.Common.Settings;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    [ExcludeFromCodeCoverage]
    public class UpdateLoggingFacility : AbstractFacility
    {
        protected override void Init()
        {
            var registryEditor = new RegistryEditor();

            var loggingLocation = Environment.ExpandEnvironmentVariables(registryEditor.GetRegistryValue(RegistryKeys.UPDATE_SERVICE_LOGGING_FILE_LOCATION));

            var logProvider = new LogProvider(loggingLocation);

            Kernel.AddComponentInstance("logger", typeof(ILog), logProvider.Logger);
        }
    }
}
