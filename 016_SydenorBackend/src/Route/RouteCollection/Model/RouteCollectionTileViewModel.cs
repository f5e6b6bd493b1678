/*
 * Builds a read-only route collection tile from contract data. It copies the text fields, converts
 * the collection type string to an enum, and picks an analytics source depending on whether an
 * address is given.
 */
using System;
using PeldaRia.Utils;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Route.RouteCollection.Model
{
    public sealed class RouteCollectionTileViewModel : BaseTileViewModel
    {
        public override ITileAnalyticsData Analytics { get; }
        
        public string Name { get; }
        public string Slug { get; }
        public int ItemsCount { get; }
        public string Thumbnail { get; }
        public string IconUrl { get; }
        public string Description { get; }
        public RouteCollectionType CollectionType { get; }

        
        /// <summary>
        /// The contract's Context and OnClickAction go to the base tile. The address is used only
        /// to choose the analytics source.
        /// </summary>
        public RouteCollectionTileViewModel(RouteCollectionTileViewModelContractData data, IAddressable address = null) : 
            base(data.Context, data.OnClickAction)
        {
            if (data is null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Slug = data.Slug;
            Name = data.Name;
            Description = data.Description;
            ItemsCount = data.ItemsCount;
            Thumbnail = data.Thumbnail;
            IconUrl = data.IconUrl;
            // Unknown or null collection types map to RouteCollectionType.Unknown.
            CollectionType = EnumUtils<RouteCollectionType>.Convert(data.CollectionType, RouteCollectionType.Unknown, caseInsensitive: true, useDefaultWhenNull: true);
            
            // Without an address, analytics are keyed by the fixed tile name and the collection
            // slug. With an address, analytics come from the address.
            Analytics = address == null ?
                new TileAnalyticsData("route-collection-tile", Slug) :
                new AddressableTileAnalyticsData(address);
        }
    }
}
