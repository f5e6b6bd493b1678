/*
 * Chooses the container for workout and workout collection data by the runtime type of the parsed
 * data. Header, table, buttons and chart data become detail page parts through the shared factory,
 * tile data becomes a tile container, and a data-less container of the upload type becomes an
 * upload container. Each container gets the address extracted from the data container.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Workout;
using SoldeTia.Bff.Model.Content.Response.Workout.Collection;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.WorkoutCollection.Content.Container;
using Sydenor.Backend.Workout.WorkoutCollection.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    /// <summary>
    /// Builds workout detail parts, workout tiles, workout collection tiles and the workout upload
    /// container.
    /// </summary>
    public class WorkoutContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.Workout ||
                entityType == ContentEntityType.WorkoutCollection;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            IAddressable address = dataContainer.ExtractAddress();
            // Cases are tried in order, and type patterns never match null, so null data can only
            // reach the last case.
            switch (dataContainer.Data)
            {
                case WorkoutHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader(address, new WorkoutHeaderViewModel(contractData));
                case WorkoutTableViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageDataTable(address, new WorkoutTableViewModel(contractData));
                case WorkoutButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons(address, new WorkoutButtonsViewModel(contractData));
                case WorkoutChartViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageChart(address, new WorkoutChartViewModel(contractData));
                case WorkoutTileViewModelContractData tile:
                    return new WorkoutTileContainer(address, new WorkoutTileViewModel(tile, address));
                case WorkoutCollectionTileViewModelContractData tile:
                    return new WorkoutCollectionTileContainer(address, new WorkoutCollectionTileViewModel(tile, address));
                // The only case that accepts missing data: a container with no data and type
                // WorkoutUpload becomes an upload container, while no data with any other
                // container type throws below.
                case null when dataContainer.DataContainerType == ContentDataContainerType.WorkoutUpload:
                    return new WorkoutUploadContainer(address);
            }

            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
