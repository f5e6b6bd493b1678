/*
 * Maps a community tile contract to an immutable view model and picks its analytics data. When the
 * caller supplies an address, analytics comes from that address; otherwise it falls back to a
 * generic "community" tile record keyed by the community id.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Social;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Social.Community.Model {
    public class CommunityTileViewModel : BaseTileViewModel {
        public String Id { get; }
        public String Name { get; }
        public String LogoUrl { get; }
        public String CoverImageUrl { get; }
        public String[] Labels { get; }
        public Int32 MembersCount { get; }

        public override ITileAnalyticsData Analytics { get; }

        public CommunityTileViewModel(CommunityTileViewModelContractData data, IAddressable address = null) : base(data.Context) {
            Id = data.Id;
            Name = data.Name;
            LogoUrl = data.LogoUrl;
            CoverImageUrl = data.CoverImageUrl;
            Labels = data.Labels;
            MembersCount = data.MembersCount;
            // The cast gives both branches of the conditional a common type. Id must already be
            // assigned above, because the fallback reads it.
            Analytics = address != null ? (ITileAnalyticsData)new AddressableTileAnalyticsData(address) : new TileAnalyticsData(
                "community", Id);
        }
    }
}
