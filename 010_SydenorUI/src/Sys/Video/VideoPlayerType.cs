/*
 * The only member is 3, so the default value 0 matches no member.
 */
namespace Sydenor.UI.Sys.Video
{
    public enum VideoPlayerType
    {
        SXPlayer = 3
    }
}
