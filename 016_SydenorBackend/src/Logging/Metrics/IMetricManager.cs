/*
 * Factory for metric objects: an FPS collector built from a counter, duration scopes built on an
 * NLog LogEventBuilder, and a multiplayer metrics manager.
 */
using System.Runtime.CompilerServices;
using NLog;
using PeldaRia.Utils.Performance;
using Sydenor.Backend.Multiplayer.Metrics;

namespace Sydenor.Backend.Logging.Metrics
{
    public interface IMetricManager
    {
        IMetricDataCollector CreateFpsMetricCollector(IFpsCounter fpsCounter);

        /// <summary>
        /// CallerMemberName makes the compiler pass the calling method's name when memberName is
        /// omitted.
        /// </summary>
        IDurationLogScope CreateDurationMetricScope(LogEventBuilder leb, [CallerMemberName] string memberName = "");

        IHttpDurationLogScope CreateHttpDurationMetricScope(LogEventBuilder leb, [CallerMemberName] string memberName = "");
        
        IIntervalDurationLogScope CreateIntervalDurationScope(LogEventBuilder leb, [CallerMemberName] string memberName = "");
        
        IMultiplayerMetricsManager CreateMultiplayerMetricsManager();
    }
}
