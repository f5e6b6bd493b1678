/*
 * Handles StartVideoDownloadCommand by loading the route's detail through IRouteManager. It then
 * pushes a DownloadQualityScreen filled with that detail onto the screen stack.
 */
namespace Sydenor.UI.Sys.Video.Command
{
    using Backend.Route;
    using Backend.Route.Detail;
    using Backend.Route.Video;
    using Sydenor.UI.Sys.AppCommand;
    using global::PeldaRia.Utils.Threading;

    public class VideoDownloadCommandProcessor : AppCommandProcessorBase<StartVideoDownloadCommand>
    {
        readonly RouteVideoManager videoManager;
        readonly IRouteManager routeManager;

        /// <summary>
        /// Both dependencies are required, and a null one throws ArgumentNullException.
        /// </summary>
        public VideoDownloadCommandProcessor(
            RouteVideoManager videoManager, 
            IRouteManager routeManager)
        {
            this.videoManager = videoManager ?? throw new System.ArgumentNullException(nameof(videoManager));
            this.routeManager = routeManager ?? throw new System.ArgumentNullException(nameof(routeManager));
        }

        /// <summary>
        /// Process returns at once. The asynchronous work is handed to AsyncCall instead of being
        /// awaited, so the screen appears only after the detail has loaded.
        /// </summary>
        public override void Process(StartVideoDownloadCommand command)
        {
            ProcessInternal(command.RouteId)
                .AsyncCall();
        }

        private async System.Threading.Tasks.Task ProcessInternal(int routeId)
        {
            var routeDetail = await routeManager.GetRouteDetailAsync(routeId);
            // The screen is created only after the detail arrives, and it is filled before it is
            // pushed.
            var screen = UI.UIToolkit.UitkScreensManager.Instance.InstantiateScreen<UI.UIToolkit.DownloadQuality.DownloadQualityScreen>();

            screen.Set(routeDetail);

            UI.Common.ScreenSystem.Screens.Push(screen);
        }
    }
}
