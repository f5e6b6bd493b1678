/*
 * Ties a training plan tile view model to its address by specializing the generic tile container,
 * with no behaviour of its own.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.TrainingPlan.Model;

namespace Sydenor.Backend.TrainingPlan.Content.Container
{
    public class TrainingPlanTileContainer : TileContainer<TrainingPlanTileViewModel>
    {
        public TrainingPlanTileContainer(IAddressable address, TrainingPlanTileViewModel vm) : base(address, vm) { }
    }
}
