/*
 * Entry point of the updater: it builds the dependency container, stores it for global resolution
 * and runs one update. The container registers the logging facility, service implementations by
 * interface, and each update task by its concrete class. UpdateRunner can therefore resolve tasks
 * by type and get their constructor dependencies filled in. Building returns the existing
 * container when one is already set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.Windsor;
using Mivolin.Common.IO;
using Mivolin.Common.Network;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;

// ncrunch: no coverage start

namespace Mivolin.Terminal.Adapter.Updater
{
    [ExcludeFromCodeCoverage]
    public static class ContainerBuilder 
    {
        public static IWindsorContainer Build()
        {
            // Returning the stored container avoids registering the same component names a second
            // time.
            if (IoC.Container != null) return IoC.Container;
            var container = new WindsorContainer();
            // Added first, so the ILog instance it registers is available to components that take
            // a logger, such as UpdaterTelemetry.
            container.AddFacility<UpdateLoggingFacility>();
            container.AddComponent("registry.editor", typeof(IRegistryEditor), typeof(RegistryEditor));
            container.AddComponent("selective.update", typeof(ISelectiveUpdate), typeof(SelectiveUpdate));
            container.AddComponent("file.downloader", typeof(IFileDownloader), typeof(FileDownloader));
            container.AddComponent("process.starter", typeof(IProcessStarter), typeof(ProcessStarter));
            container.AddComponent("user.permissions", typeof(IUserPermissions), typeof(UserPermissions));
            container.AddComponent("text.downloader", typeof(ITextDownloader), typeof(TextDownloader));
            container.AddComponent("config.provider", typeof(IMivolinConfigurationProvider), typeof(ConfigProviderImpl));
            container.AddComponent("telemetry.utils", typeof(ITelemetryUtils), typeof(TelemetryUtils));
            container.AddComponent("updater.telemetry", typeof(IUpdaterTelemetry), typeof(UpdaterTelemetry));
            // Tasks are registered without an interface; VerifyServerConnectivityTask and
            // StartInstallerTask get their constructor arguments from the services registered
            // above.
            container.AddComponent("verify.server.connectivity", typeof(VerifyServerConnectivityTask));
            container.AddComponent("confirm.running.as.admin.task", typeof(ConfirmRunningAsAdminTask));
            container.AddComponent("confirm.update.needed.task", typeof(ConfirmUpdateNeededTask));
            container.AddComponent("confirm.update.allowed.task", typeof(ConfirmUpdateAllowedTask));
            container.AddComponent("download.installer.task", typeof(DownloadInstallerTask));
            container.AddComponent("start.installer.task", typeof(StartInstallerTask));

            return container;
        }
    }

    public static class UpdaterStart
    {
        [STAThread]
        public static void Main()
        {
            // The container must be initialised before RunUpdate, which resolves every task from
            // it.
            IoC.Initialise(ContainerBuilder.Build());
            var updateRunner = new UpdateRunner();
            updateRunner.RunUpdate();
        }
    }
}
