/*
 * Keys for the installer path and version number in the shared task values dictionary.
 */
namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class ValueNames
    {
        public const string INSTALLER_PATH = "InstallerPath";
        public const string VERSION_NUMBER = "VersionNumber";
    }
}
