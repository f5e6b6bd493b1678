using Sydenor.Backend.Video.DeepLink;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Video.DeepLink
{
    /// <summary>
    /// Declares no members of its own; handling of video deep links comes from the base class.
    /// </summary>
    public class ShowVideoResolver : DeepLinkMessageResolverBase<ShowVideoDeepLinkMessage>
    {
    }
}
