/*
 * Declares one factory method building addressable view analytics data from a screen address.
 */
using PeldaRia.Analytics;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public interface IViewAnalyticDataFactory
    {
        IAddressableViewAnalyticsData ScreenAnalyticsData(IScreenAddress address);
    }
}
