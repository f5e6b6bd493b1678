/*
 * Builder for the panorama-used event. Each with-method writes one parameter to a collector
 * created for panorama_used_event and copies the value into a local struct that is used only for
 * logging. SendAsync sends only when both the route id and the mode have been set, then logs the
 * copied values; otherwise it does nothing.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.AnalyticsNew;
using Sydenor.Backend.AnalyticsNew.Model;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Model;
using PeldaRia.Logging;
// ReSharper disable ChangeFieldTypeToSystemThreadingLazy

namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class BasicPanoramaUsedEventDataCollector : IPanoramaUsedEventDataCollector
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IAnalyticEventDataCollector analyticEventDataCollector;
        /// <summary>
        /// A mutable struct held in a non-readonly field, so the property assignments in the
        /// with-methods update this field in place.
        /// </summary>
        private PanoramaUsedEventData panoramaUsedEventData;

        private struct PanoramaUsedEventData
        {
            public int RouteId { get; set; }
            public bool AllowPanorama { get; set; }
            public string Mode { get; set; }
        }

        public BasicPanoramaUsedEventDataCollector(IAnalyticEventManager analyticEventManager)
        {
            // A null manager throws ArgumentNullException. So does a manager whose
            // CreateEventDataCollector returns null, because both cases reach the ?? branch.
            analyticEventDataCollector = analyticEventManager?.CreateEventDataCollector("panorama_used_event") ?? throw new ArgumentNullException(nameof(analyticEventManager));
            panoramaUsedEventData = new PanoramaUsedEventData();
        }

        public IPanoramaUsedEventDataCollector withRouteId(int routeId)
        {
            analyticEventDataCollector.WithParameterValue("panorama_used_route_id", routeId);
            panoramaUsedEventData.RouteId = routeId;
            return this;
        }

        public IPanoramaUsedEventDataCollector withAllowPanorama(bool allowPanorama)
        {
            analyticEventDataCollector.WithParameterValue("panorama_used_setting", allowPanorama);
            panoramaUsedEventData.AllowPanorama = allowPanorama;
            return this;
        }

        public IPanoramaUsedEventDataCollector withMode(AnalyticPanoramaModeType mode)
        {
            analyticEventDataCollector.WithParameterValue("panorama_used_mode", mode.ToAnalyticValue());
            panoramaUsedEventData.Mode = mode.ToAnalyticValue();
            return this;
        }

        public async Task SendAsync()
        {
            // The allow-panorama setting is optional: an event with a route id and a mode but no
            // setting is still sent.
            if (analyticEventDataCollector.HasParams
                && analyticEventDataCollector.ContainsAndHasValue("panorama_used_route_id")
                && analyticEventDataCollector.ContainsAndHasValue("panorama_used_mode"))
            {
                await analyticEventDataCollector.SendAsync();
                // Logged only after the await completes. If the send throws, the exception
                // propagates and nothing is logged.
                Log.Info("Performance | Panorama : {@PanoramaUsedEventData}", panoramaUsedEventData);
            }
        }
    }
}
