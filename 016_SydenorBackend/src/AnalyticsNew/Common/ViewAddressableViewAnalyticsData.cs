/*
 * Wraps a caller-given analytics path, unchanged, as view-type analytics data.
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public class ViewAddressableViewAnalyticsData: BasicAddressableViewAnalyticsData
    {
        public ViewAddressableViewAnalyticsData(string analyticPath) : 
            base(analyticPath, AnalyticsComponentType.View)
        {
        }
    }
}
