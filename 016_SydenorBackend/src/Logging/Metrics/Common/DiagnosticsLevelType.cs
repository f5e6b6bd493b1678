/*
 * Monitoring levels from None at 0 through Debug at 4; the default is None.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
    public enum DiagnosticsLevelType
    {
        None,
        Warn,
        Info,
        Metrics,
        Debug
    }
}
