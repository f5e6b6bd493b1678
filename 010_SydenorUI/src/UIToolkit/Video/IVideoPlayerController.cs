/*
 * Video player contract for the UI. It has settable VideoReady, LoadingError, VideoPlays (float)
 * and VideoToggles (bool) callbacks, plus playing state and frame figures. Its calls toggle play,
 * seek, open a URL list, retry and return a RenderTexture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Video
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
        RenderTexture SetRenderToTexture();
    }
}
