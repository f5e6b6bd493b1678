/*
 * Builds tile analytics data with the path dataType/lowercased id, where a null id gives
 * "dataType/", and reports IncludeParentAnalytics as true.
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public class TileAnalyticsData : BasicAddressableViewAnalyticsData, ITileAnalyticsData
    {
        public TileAnalyticsData(string dataType, string id) : base(
            dataType + "/" + (id?.ToLower() ?? string.Empty),
            AnalyticsComponentType.Tile)
        {
        }
        public bool IncludeParentAnalytics => true;
    }
}
