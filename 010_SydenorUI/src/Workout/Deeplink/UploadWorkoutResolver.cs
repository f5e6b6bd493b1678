/*
 * Handles an upload-workout deep link by opening the workout import screen on top of the screen
 * stack. The contents of the message are not read.
 */
namespace Sydenor.UI.Workout.Deeplink
{
    using Sydenor.Backend.Workout.Deeplink;
    using Sydenor.UI.Common.ScreenSystem;
    using Sydenor.UI.Sys.UserDeepLink;
    using Sydenor.UI.UIToolkit;
    using Sydenor.UI.UIToolkit.WorkoutImport;

    public class UploadWorkoutResolver : DeepLinkMessageResolverBase<UploadWorkoutDeepLinkMessage>
    {
        protected override void Resolve(UploadWorkoutDeepLinkMessage message)
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<WorkoutImportScreen>();
            Screens.Push(screen);
        }
    }
}
