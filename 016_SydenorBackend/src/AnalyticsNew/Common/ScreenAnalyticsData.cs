/*
 * Builds screen analytics data with the path dataType/id, lowercasing id and using an empty
 * segment for a null id; for example, ("route", "AB") gives "route/ab".
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public class ScreenAnalyticsData: BasicAddressableViewAnalyticsData, IScreenAnalyticsData
    {
        public ScreenAnalyticsData(string dataType, string id) : base(
            dataType + "/" + (id?.ToLower() ?? string.Empty),
            AnalyticsComponentType.Screen)
        {
        }
    }
}
