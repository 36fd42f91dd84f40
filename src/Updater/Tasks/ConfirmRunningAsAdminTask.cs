/*
 * Ends the update with an Error result unless the process runs as an administrator, checked
 * through the injected IUserPermissions.
 */
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class ConfirmRunningAsAdminTask : Task
    {
        private readonly IUserPermissions _userPermissions;

        public ConfirmRunningAsAdminTask(IUserPermissions userPermissions)
        {
            _userPermissions = userPermissions;
        }

        public override TaskResult Execute()
        {
            // As FrameworkTests shows, an Error ends the run and sets exit code 1.
            if (!_userPermissions.IsAdministrator())
                return Error("The updater must be run as an administrator.");
            Log("The updater is running as an administrator.");
            return Success();
        }
    }
}
