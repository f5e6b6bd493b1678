/*
 * Builds tile analytics data whose path is the address formatted with "A" and keeps the address;
 * unlike TileAnalyticsData, it reports IncludeParentAnalytics as false.
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    public class AddressableTileAnalyticsData : BasicAddressableViewAnalyticsData, ITileAnalyticsData
    {
        public AddressableTileAnalyticsData(IAddressable address) : base(
            $"{address:A}",
            AnalyticsComponentType.Tile)
        {
            Address = address;
        }

        public bool IncludeParentAnalytics => false;
        public IAddressable Address { get; }
    }
}
