/*
 * Loads and saves the stored diagnostic data as one object.
 */
using Sydenor.Backend.Logging.Metrics.Common;

namespace Sydenor.Backend.Logging.Metrics
{
    public interface ILogMetricDao
    {
        DiagnosticInternalData Load();

        void Save(DiagnosticInternalData data);
    }
}
