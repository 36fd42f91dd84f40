/*
 * Builds the HTTP headers sent with telemetry check-ins.
 */
using System.Collections.Specialized;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public interface IUpdaterTelemetry
    {
        NameValueCollection CreateTelemetryHeaders();
    }
}
