/*
 * Handles an external-provider sync deep link by starting a sync of the workout collections for
 * the provider slug in the message. The sync runs without being awaited.
 */
using PeldaRia.Utils.Threading;
namespace Sydenor.UI.Workout.Deeplink
{
    using global::PeldaRia.Utils.Threading;
    using Sydenor.Backend.Workout;
    using Sydenor.Backend.Workout.Deeplink;
    using Sydenor.UI.Sys.UserDeepLink;
    using Caliburn.Micro;

    public class SyncExternalProviderResolver : DeepLinkMessageResolverBase<SyncExternalProviderDeepLinkMessage>
    {
        private readonly IWorkoutManager workoutManager;

        public SyncExternalProviderResolver(IWorkoutManager workoutManager)
        {
            // If no manager is passed in, it is taken from the IoC container. The null check in
            // Resolve skips the sync if both are missing.
            this.workoutManager = workoutManager ?? IoC.Get<IWorkoutManager>();
        }
        
        protected override void Resolve(SyncExternalProviderDeepLinkMessage message)
        {
            workoutManager?.WorkoutCollectionsExternalSync(message.ProviderSlug).AsyncCall();
        }
    }
}
