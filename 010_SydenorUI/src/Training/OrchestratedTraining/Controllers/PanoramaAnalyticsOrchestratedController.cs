/*
 * At the end of an orchestrated training, sends one panorama-usage analytics event, but only if
 * the AR controller reports that the panorama was passed. The route id and panorama mode are fixed
 * when the controller is built. The allow-panorama flag is read from the remote user settings at
 * end time, so a settings change made during the ride is reflected. The event is sent without
 * waiting for it to finish.
 */
using PeldaRia.Analytics;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.User;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.AnalyticsNew.Model;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class PanoramaAnalyticsOrchestratedController : IOrchestratedController, IOrchestratedEndable
    {
        private readonly IUserSettingsManager userSettingsManager;
        private readonly ArOrchestratedController arController;
        private readonly AnalyticPanoramaModeType panoramaModeType;
        private readonly int routeId;

        private readonly IPanoramaUsedEventDataCollector panoramaUsedEventDataCollector;

        public PanoramaAnalyticsOrchestratedController(
            IUserSettingsManager userSettingsManager,
            ArOrchestratedController arController,
            AnalyticPanoramaModeType panoramaModeType,
            int routeId,
            IAnalyticEventManager analyticEventManager)
        {
            this.userSettingsManager = userSettingsManager;
            this.arController = arController;
            this.panoramaModeType = panoramaModeType;
            this.routeId = routeId;
            // The collector is created once per controller over the given analytic event manager
            // and is reused by the builder chain below.
            panoramaUsedEventDataCollector = new BasicPanoramaUsedEventDataCollector(analyticEventManager);
        }

        public void OrchestratedEnd()
        {
            // Rides that never passed the panorama produce no event at all.
            if (!arController.ArController.PassedPanorama)
            {
                return;
            }

            // The send task is not awaited; AsyncCall starts it so the end sequence is not held up
            // by the network call.
            panoramaUsedEventDataCollector
                .withRouteId(routeId)
                .withAllowPanorama(userSettingsManager.GetRemoteSettings().AllowPanorama)
                .withMode(panoramaModeType)
                .SendAsync().AsyncCall();
        }
    }
}
