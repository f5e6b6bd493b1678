/*
 * Wraps garage item tile contract data, the only payload accepted for GarageContent, in a
 * NewContentGarageItemTileContainer. Its view model also receives the entity's address.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.NewContent;
using Sydenor.Backend.NewContent.Content.Container;
using Sydenor.Backend.NewContent.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class GarageContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.GarageContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case GarageItemTileViewModelContractData contractData:
                    return new NewContentGarageItemTileContainer(address, new GarageItemViewModel(contractData, address));
            }

            // Any other payload, or null Data, ends here after the address has already been
            // extracted.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
