// Stand-in for the SXPlayer plug-in's AvrPlayerApp: the AvrPlayer the route video drives through
// IVideoPlayer. It decodes nothing (see AvrPlayer) and has no renderer.
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayerApp : AvrPlayer, IVideoPlayer
    {
        public Renderer VideoRenderer => null;

        public void OpenVideo(string url) => OpenVideo(new List<string> { url }, 0);

        public void OpenVideo(List<string> urls, int defaultTrackIndex) => OpenVideoAsync(urls, defaultTrackIndex, UseHardwareAcceleration);

        public void Seek(float frame)
        {
            SetTargetFrame(frame);
            SeekToTarget();
        }

        public void SetVideoRendererEnabled(bool enabled)
        {
        }
    }
}
