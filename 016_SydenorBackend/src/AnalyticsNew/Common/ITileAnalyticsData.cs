/*
 * Extends IAddressableViewAnalyticsData with a flag for including parent analytics.
 */
using PeldaRia.Analytics;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public interface ITileAnalyticsData : IAddressableViewAnalyticsData
    {
        bool IncludeParentAnalytics { get; }
    }
}
