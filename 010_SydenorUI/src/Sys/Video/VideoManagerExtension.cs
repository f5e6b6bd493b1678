/*
 * Checks free storage before a route video download and shows an error toast when the space falls
 * short.
 */
namespace Sydenor.UI.Sys.Video
{
    using Backend.Route.Detail;
    using Backend.Route.Video;
    using Backend.Translation;
    using UIToolkit.Toasts;
    using Sydenor.UI.Common.Styles;

    public static class VideoManagerExtension
    {
        public static bool CheckFreeSpaceForVideoDownload(this RouteVideoManager videoManager, long videoSize, long replacedVideoSize = 0)
        {
            // Unknown free space (null) becomes -1 and passes the check. Otherwise the replaced
            // video's size is credited: 300 free, 500 needed and 200 replaced passes.
            long space = videoManager.GetFreeSpaceForVideoDownload() ?? -1;
            if (space <= -1 || space >= videoSize - replacedVideoSize)
            { 
                return true; 
            }
            new Toast(I18n.Get("VideoNotEnoughSpaceErrorMessage"), ToastStyle.Error).Show(null, true);
            return false; 
        }
    }
}
