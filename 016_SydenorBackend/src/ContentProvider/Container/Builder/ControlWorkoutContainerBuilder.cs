/*
 * Turns slope and power control-workout contract data into detail-page containers. CanBuild claims
 * the two control-workout entity types. Build ignores the entity type and picks a branch from the
 * runtime type of Data alone. Each branch wraps the contract in its matching view model and hands
 * it, with the address, to ContentContainerFactory.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.Workout.ControlWorkout.Model;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
    public class ControlWorkoutContainerBuilder : IContainerBuilder
    {
        public bool CanBuild(ContentEntityType entityType)
        {
            return entityType == ContentEntityType.ControlWorkoutPowerContent ||
                entityType == ContentEntityType.ControlWorkoutSlopeContent;
        }

        public IContentContainer Build(ContentDataContainerContractData dataContainer)
        {
            // Each branch calls ExtractAddress itself, so the address is computed only after a
            // type has matched. Data of any other type, including null, matches no case and falls
            // through to the exception below.
            switch (dataContainer.Data)
            {
                case SlopeControlWorkoutHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader<SlopeControlWorkoutHeaderViewModel>(dataContainer.ExtractAddress(), new SlopeControlWorkoutHeaderViewModel(contractData));
                case SlopeControlWorkoutButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<SlopeControlWorkoutButtonsViewModel>(dataContainer.ExtractAddress(), new SlopeControlWorkoutButtonsViewModel(contractData));
                case PowerControlWorkoutHeaderViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageHeader<PowerControlWorkoutHeaderViewModel>(dataContainer.ExtractAddress(), new PowerControlWorkoutHeaderViewModel(contractData));
                case PowerControlWorkoutButtonsViewModelContractData contractData:
                    return ContentContainerFactory.CreateDetailPageButtons<PowerControlWorkoutButtonsViewModel>(dataContainer.ExtractAddress(), new PowerControlWorkoutButtonsViewModel(contractData));
            }

            // The message names the unmatched runtime type, or "null" when Data is null.
            throw new System.ArgumentOutOfRangeException("Unknown container data: " + (dataContainer.Data?.GetType().FullName ?? "null"));
        }
    }
}
