/*
 * A run goes on past Warning and ends at Stop or Error.
 */
namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public enum TaskResultType
    {
        Success,
        Warning,
        Error,
        Stop
    }
}
