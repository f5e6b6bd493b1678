/*
 * IMetricManager that produces no metrics. FPS requests get a fresh DummyMetricDataCollector.
 * Scope and multiplayer requests return shared static "Off" or dummy instances, ignoring the
 * passed builder and caller name.
 */
using NLog;
using Sydenor.Backend.Multiplayer.Metrics;
using Sydenor.Backend.Multiplayer.Metrics.Dummy;
using PeldaRia.Utils.Performance;
using System.Runtime.CompilerServices;

namespace Sydenor.Backend.Logging.Metrics.Common
{
    public class DummyMetricManager : IMetricManager
    {
        /// <summary>
        /// One instance of each is created once and returned to every caller.
        /// </summary>
        private static readonly OffDurationLogScope OffDurationLogScope = new();
        private static readonly OffHttpDurationLogScope OffHttpDurationLogScope = new();
        private static readonly OffIntervalDurationLogScope OffIntervalDurationLogScope = new();
        private static readonly DummyMultiplayerMetricsManager DummyMultiplayerMetricsManager = new();

        public IMetricDataCollector CreateFpsMetricCollector(IFpsCounter fpsCounter)
        {
            // Unlike the scope methods, this allocates a new collector on each call.
            return new DummyMetricDataCollector();
        }

        public IDurationLogScope CreateDurationMetricScope(LogEventBuilder leb, [CallerMemberName]string memberName = "")
        {
            return OffDurationLogScope;
        }

        public IHttpDurationLogScope CreateHttpDurationMetricScope(LogEventBuilder leb, [CallerMemberName]string memberName = "")
        {
            return OffHttpDurationLogScope;
        }

        public IIntervalDurationLogScope CreateIntervalDurationScope(LogEventBuilder leb, [CallerMemberName]string memberName = "")
        {
            return OffIntervalDurationLogScope;
        }

        public IMultiplayerMetricsManager CreateMultiplayerMetricsManager()
        {
            return DummyMultiplayerMetricsManager;
        }
    }
}
