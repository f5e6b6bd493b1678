using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Video;

namespace Sydenor.UI.UIToolkit.Detail
{
    public partial class VideoPreview
    {
        /// <summary>
        /// Plays the previewed video full screen, in a video player screen on top of the detail page.
        /// </summary>
        private void OpenFullscreenVideo()
        {
            var screen = Screens.Create<VideoPlayerScreen>();
            screen.Set<UnityVideoPlayerController>(data.VideoUrls);
            Screens.Push(screen);
        }
    }
}
