/*
 * Binds a workout collection tile view model to an address through the generic TileContainer base,
 * adding no behaviour of its own.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Workout.WorkoutCollection.Model;

namespace Sydenor.Backend.Workout.WorkoutCollection.Content.Container 
{
    public class WorkoutCollectionTileContainer : TileContainer<WorkoutCollectionTileViewModel>
    {
        public WorkoutCollectionTileContainer(IAddressable address, WorkoutCollectionTileViewModel vm) : base(address, vm)
        {
        }
    }
}
