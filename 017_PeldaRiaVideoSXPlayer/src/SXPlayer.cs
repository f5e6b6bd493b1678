// Stand-in for the SXPlayer plug-in's SXPlayer: a single-track player component that decodes
// nothing. Opening reads the MP4 file's boxes off the main thread (Mp4VideoFile) and reports
// through VideoOpenCompleted on a later frame; once open, each frame plays the current frame towards
// the target frame with the engine's time, and a seek reaches it at once. The output texture is
// left blank; the settings it is given are kept.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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

        public float PlaybackSpeed { get; private set; }

        public Renderer VideoRenderer => null;

        private Task<Mp4VideoFile> opening;
        private Mp4VideoFile video;
        private bool playbackPrepared;

        public void OpenVideo(string url) => OpenVideoAsync(url, false);

        // Reads the file's boxes in the background; Update reports the result.
        public void OpenVideoAsync(string url, bool useHardwareAcceleration)
        {
            Initialized = playbackPrepared = false;
            video = null;
            opening = Task.Run(() => Mp4VideoFile.OpenAsync(url));
        }

        public void PreparePlayback()
        {
            playbackPrepared = Initialized;
        }

        public void SetTargetFrame(float frame, bool seek = false)
        {
            TargetFrame = frame;
            if (seek && Initialized)
            {
                CurrentFrame = video.ClampFrame(frame);
                PlaybackSpeed = 0f;
                PlaybackStats.SeekCount++;
            }
        }

        public void Seek(float frame) => SetTargetFrame(frame, true);

        public void SetVideoRendererEnabled(bool enabled)
        {
        }

        // True once the open video's playback has been prepared.
        public bool IsPlaybackPrepared => playbackPrepared;

        // The frame rate of the opened video; 0 while none is open.
        public double FrameRate => video?.FrameRate ?? 0d;

        private void Update()
        {
            if (opening != null && opening.IsCompleted)
            {
                var opened = opening;
                opening = null;
                if (opened.Status == TaskStatus.RanToCompletion)
                {
                    video = opened.Result;
                    CurrentFrame = 0f;
                    Initialized = true;
                }
                VideoOpenCompleted?.Invoke(this, opened.Exception?.GetBaseException());
                return;
            }

            if (Initialized)
            {
                CurrentFrame = video.Advance(CurrentFrame, TargetFrame, Time.deltaTime, out var speed);
                PlaybackSpeed = speed;
            }
        }
    }
}
