/*
 * Chooses the container for training plan data by its runtime type: header and buttons data become
 * detail page parts through the shared factory, and tile data becomes a tile container. Each
 * container gets the address extracted from the data container.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using Sydenor.Backend.TrainingPlan.Content.Container;
using Sydenor.Backend.TrainingPlan.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    /// <summary>
    /// Builds training plan detail parts and training plan tiles.
    /// </summary>
    public class TrainingPlanContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.TrainingPlan;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            switch (dataContainer.Data)
            {
                case TrainingPlanHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader(address, new TrainingPlanHeaderViewModel(contractData));
                case TrainingPlanButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons(address, new TrainingPlanButtonsViewModel(contractData));
                case TrainingPlanTileViewModelContractData tile:
                    return new TrainingPlanTileContainer(address, new TrainingPlanTileViewModel(tile, address));
            }

            // Null data or a data type without a case ends here, with its full type name or "null"
            // in the message, so unsupported content fails instead of being skipped.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
