/*
 * Picks a preferred player type and creates an IVideoPlayer on a GameObject.
 */
using PeldaRia.Video;
using UnityEngine;

namespace Sydenor.UI.Sys.Video
{
    public interface IVideoPlayerFactory
    {
        VideoPlayerType ResolvePlayerPreference();
        IVideoPlayer CreatePlayer(GameObject gameObject);
    }
}
