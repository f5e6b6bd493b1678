/*
 * Where video comes from: stream or file, or None by default.
 */
namespace Sydenor.UI.Sys.Video
{
    public enum VideoSource
    {
        None,
        Stream,
        File,
    }
}
