using System.Collections.Generic;
using Sydenor.Backend.Video.DeepLink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.UIToolkit.Video;

namespace Sydenor.UI.Video.DeepLink
{
    /// <summary>
    /// Plays the link's video full screen, in a video player screen, as a detail page's video
    /// preview opens it.
    /// </summary>
    public class ShowVideoResolver : DeepLinkMessageResolverBase<ShowVideoDeepLinkMessage>
    {
        protected override void Resolve(ShowVideoDeepLinkMessage message)
        {
            var screen = Screens.Create<VideoPlayerScreen>();
            screen.Set<UnityVideoPlayerController>(new List<string> { message.VideoUrl });
            Screens.Push(screen);
        }
    }
}
