/*
 * Two panorama modes: Training is 0 and Spectator is 1, by declaration order.
 */
namespace Sydenor.Backend.AnalyticsNew.Model
{
    public enum AnalyticPanoramaModeType
    {
        Training,
        Spectator
    }
}
