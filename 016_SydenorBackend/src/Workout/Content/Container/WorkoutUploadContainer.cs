/*
 * An addressable container for workout upload content that holds no data: the base always receives
 * null.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Content.Container
{
    public class WorkoutUploadContainer : BaseDataContentContainer<IContentData>
    {
        public WorkoutUploadContainer(IAddressable address) : base(address, null) { }
    }
}
