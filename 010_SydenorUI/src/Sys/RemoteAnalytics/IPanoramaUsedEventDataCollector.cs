/*
 * Fluent builder for a panorama usage analytics event: each with-method returns a collector to
 * chain on, and SendAsync sends the event.
 */
using System.Threading.Tasks;
using Sydenor.Backend.AnalyticsNew.Model;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IPanoramaUsedEventDataCollector
    {
        IPanoramaUsedEventDataCollector withRouteId(int routeId);
        IPanoramaUsedEventDataCollector withAllowPanorama(bool allowPanorama);
        IPanoramaUsedEventDataCollector withMode(AnalyticPanoramaModeType mode);
        Task SendAsync();
    }
}
