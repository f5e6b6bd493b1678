/*
 * Copies a club tile contract into read-only properties and chooses the analytics data the tile
 * reports. The base class receives the contract's Context, and the optional address decides only
 * which analytics type is used.
 */
using SoldeTia.Bff.Model.Content.Response.Social;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Social.Club.Model {
    /// <summary>
    /// Tile data for one club in a content list.
    /// </summary>
    public class ClubTileViewModel : BaseTileViewModel {
        public string Id { get; }
        public string Name { get; }
        public string LogoUrl { get; }
        public int MembersCount { get; }
        public string Country { get; }
        public bool Multinational { get; }
        public GroupFocusType Focus { get; }
        public GroupAvgRidingTimeType AvgRidingTime { get; }
        public GroupAvgWattsPerKgType AvgWattsPerKg { get; }
        public bool IsRecruiting { get; }
        /// <summary>
        /// Labels holds the contract's own array, not a copy, so a change made through either one
        /// shows in both.
        /// </summary>
        public string[] Labels { get; }

        public override ITileAnalyticsData Analytics { get; }

        /// <summary>
        /// data must not be null: data.Context is read in the base call, so a null contract throws
        /// before any property is set.
        /// </summary>
        public ClubTileViewModel(ClubTileViewModelContractData data, IAddressable address = null) : base(data.Context) {
            Id = data.Id;
            Name = data.Name;
            LogoUrl = data.LogoUrl;
            MembersCount = data.MembersCount;
            Country = data.Country;
            Multinational = data.Multinational;
            Focus = data.Focus;
            AvgRidingTime = data.AvgRidingTime;
            AvgWattsPerKg = data.AvgWattsPerKg;
            IsRecruiting = data.IsRecruiting;
            Labels = data.Labels;
            // With an address, analytics track that address; without one, they fall back to the
            // "club" type keyed by Id.
            Analytics = address != null ? (ITileAnalyticsData)new AddressableTileAnalyticsData(address) : new TileAnalyticsData(
                AddressableConstants.ContentDataTypeAnalytics.Club, Id);
        }
    }
}
