// Stand-in for the SXPlayer plug-in's SXPlayer: a single-track player component that decodes
// nothing. Opening a video fails at once (VideoOpenCompleted reports the error), so the player
// never becomes initialized and shows no frame; the settings it is given are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.Video.SXPlayer
{
    public class SXPlayer : MonoBehaviour, IVideoPlayer
    {
        // The CDN headers seen for each media URL, reported with the playback analytics.
        public static Dictionary<string, string> MediaCdnCacheStatus { get; } = new Dictionary<string, string>();

        public static Dictionary<string, string> MediaCdnStorageClass { get; } = new Dictionary<string, string>();

        public event Action<SXPlayer, Exception> VideoOpenCompleted;

        public SXPlayerRenderMode RenderMode { get; set; }

        public RenderTexture OutputTexture { get; set; }

        public SXPlayerShaderVariant ShaderVariant { get; set; }

        public double? PolarMaxMagnitude { get; set; }

        public bool UseOcclusion { get; set; }

        public SXPlayerCreatePreviousTextureMode CreatePreviousTextureMode { get; set; }

        public SXPlayerUpdatePreviousTextureMode UpdatePreviousTextureMode { get; set; }

        public SXPlayerPlaybackStats PlaybackStats { get; } = new SXPlayerPlaybackStats();

        public bool Initialized { get; private set; }

        public float CurrentFrame { get; private set; }

        public float TargetFrame { get; set; }

        public float PlaybackSpeed => 0f;

        public Renderer VideoRenderer => null;

        public void OpenVideo(string url) => OpenVideoAsync(url, false);

        // Reports at once that no decoder could open the video.
        public void OpenVideoAsync(string url, bool useHardwareAcceleration)
        {
            Initialized = false;
            VideoOpenCompleted?.Invoke(this, new NotSupportedException("No video decoder is available to open " + url));
        }

        public void PreparePlayback()
        {
        }

        public void SetTargetFrame(float frame, bool seek = false)
        {
            TargetFrame = frame;
        }

        public void Seek(float frame) => SetTargetFrame(frame, true);

        public void SetVideoRendererEnabled(bool enabled)
        {
        }

        // No video is ever opened, so playback is never prepared.
        public bool IsPlaybackPrepared => Initialized;

        // The frame rate of the opened video; 0 while none is open.
        public double FrameRate => 0d;
    }
}
