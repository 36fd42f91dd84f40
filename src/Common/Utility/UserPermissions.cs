/*
 * Reports whether the current Windows identity belongs to the built-in Administrators role;
 * ConfirmRunningAsAdminTask checks it before updating.
 */
using System.Security.Principal;

namespace Mivolin.Common.Utility
{
    public interface IUserPermissions
    {
        bool IsAdministrator();
    }

    public class UserPermissions : IUserPermissions
    {
        public bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
