/*
 * View model for a garage item tile in new content. It copies the contract data fields and
 * converts the physical properties when they are present.
 */
using SoldeTia.Bff.Model.Content.Response.NewContent;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.NewContent.Model
{
    public class GarageItemViewModel : BaseTileViewModel
    {
        public override ITileAnalyticsData Analytics { get; }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string PromoImageUrl { get; set; }
        public int? Price { get; set; }
        public bool Owned { get; set; }
        public string Category { get; set; }
        public PhysicalPropertiesData PhysicalProperties { get; set; }

        public GarageItemViewModel(GarageItemTileViewModelContractData data, IAddressable address = null)
            : base(data.Context)
        {
            Id = data.Id;
            Title = data.Title;
            Description = data.Description;
            PromoImageUrl = data.PromoImageUrl;
            Price = data.Price;
            Owned = data.Owned;
            Category = data.Category;
            // A missing physical properties object stays null instead of being converted.
            PhysicalProperties = data.PhysicalProperties?.ToPhysicalPropertiesData();
            
            // Without an address, analytics are tagged with the "new-content" source and the item
            // Id. With an address, the analytics are built from that address. Analytics is fixed
            // at construction, unlike the settable fields.
            Analytics = address is null
                ? new TileAnalyticsData("new-content", Id)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
