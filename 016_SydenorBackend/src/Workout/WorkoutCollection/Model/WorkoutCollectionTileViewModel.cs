/*
 * Copies a workout collection contract into a sealed tile view model. It holds name, slug, item
 * count, image, icon and link URLs, and description. Context and click action go to
 * BaseTileViewModel. The analytics data comes from the address when one is given; otherwise it
 * comes from a fixed tile kind and the slug.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Workout.Collection;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.WorkoutCollection.Model
{
    public sealed class WorkoutCollectionTileViewModel : BaseTileViewModel
    {
        public string Name { get; }
        
        public string Slug { get; }

        public int ItemsCount { get; }
        
        public string ImageUrl { get; }
        
        public string IconUrl { get; }

        public string LinkUrl { get; }

        public string Description { get; }

        public override ITileAnalyticsData Analytics { get; }

        public WorkoutCollectionTileViewModel(WorkoutCollectionTileViewModelContractData data,
            IAddressable address = null)
            : base(data.Context, data.OnClickAction)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            Name = data.Name;
            Slug = data.Slug;
            ItemsCount = data.ItemsCount;
            IconUrl = data.IconUrl;
            LinkUrl = data.LinkUrl;
            ImageUrl = data.ImageUrl;
            Description = data.Description;

            // Slug is assigned above, so it is ready here. Passing an address switches to
            // analytics that are derived from that address.
            Analytics = address == null
                ? new TileAnalyticsData("workout-collection-tile", Slug)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
