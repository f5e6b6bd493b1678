/*
 * Video playback control: OpenVideo takes a list of URLs, TogglePlay and Seek drive playback, and
 * Action callbacks report readiness, load errors, play position and play toggles.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.UI.Common.VideoPlayer
{
    public interface IVideoPlayerController
    {
        Action VideoReady { get; set; }
        Action LoadingError { get; set; }
        Action<float> VideoPlays { get; set; }
        Action<bool> VideoToggles { get; set; }
        bool IsPlaying { get; }
        float FrameRate { get; }
        float FrameCount { get; }
        
        void TogglePlay();
        void Seek(float position);
        
        void OpenVideo(List<string> urls);
        void Retry();
    }
}
