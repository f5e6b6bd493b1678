// Stand-in for the SXPlayer plug-in's AvrPlayer (adaptive video renderer): a player component that
// decodes nothing. Opening reads the default track's MP4 boxes off the main thread
// (Mp4VideoFile) and reports through VideoOpenCompleted on a later frame; once open, each frame
// plays the current frame towards the target frame with the engine's time. The whole sample table
// is read at open, so every packet of the open track counts as cached. The output texture is left
// blank; the settings it is given are kept, and the track stays the one opened.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayer : MonoBehaviour
    {
        private readonly List<AvrPlayerTrack> tracks = new List<AvrPlayerTrack>();

        public event Action<AvrPlayer, Exception> VideoOpenCompleted;

        // Raised when the player needs its video opened again; the stand-in never loses one.
        public event Action<AvrPlayer> VideoReopenNeeded;

        public bool UseOcclusion { get; set; }

        public bool UseHardwareAcceleration { get; set; }

        public bool ForceSeekAfterVideoOpen { get; set; }

        public SXPlayerRenderMode RenderMode { get; set; }

        public RenderTexture OutputTexture { get; set; }

        public SXPlayerShaderVariant ShaderVariant { get; set; }

        public List<double?> PolarMaxMagnitudes { get; set; }

        public AvrPlayerUpdateQualityMode UpdateQualityMode { get; set; }

        public AvrVideoOpenParameters VideoOpenParameters { get; private set; }

        public AvrPlayerPlaybackStats PlaybackStats { get; } = new AvrPlayerPlaybackStats();

        public bool Initialized { get; private set; }

        public bool IsFrameRendered => false;

        public bool IsHardwareAccelerated => false;

        public double FrameRate => video?.FrameRate ?? 0d;

        public int FrameCount => video?.FrameCount ?? 0;

        public Vector2Int FrameSize => video?.FrameSize ?? new Vector2Int(0, 0);

        public float CurrentFrame { get; private set; }

        public float TargetFrame { get; set; }

        public float PlaybackSpeed { get; private set; }

        public int TrackCount => tracks.Count;

        public int MaxTrackIndex { get; set; } = int.MaxValue;

        public int CurrentTrackIndex { get; private set; }

        public int TargetTrackIndex { get; private set; }

        public AvrPlayerTrack CurrentTrack => CurrentTrackIndex < tracks.Count ? tracks[CurrentTrackIndex] : null;

        public AvrPlayerTrack TargetTrack => TargetTrackIndex < tracks.Count ? tracks[TargetTrackIndex] : null;

        public int CachedPacketCount => CurrentTrack?.CachedPacketCount ?? 0;

        public int PacketCacheCapacity => CurrentTrack?.PacketCacheCapacity ?? 0;

        private Task<Mp4VideoFile> opening;
        private Mp4VideoFile video;

        // Keeps the request and reads the default track's file in the background; Update reports
        // the result.
        public void OpenVideoAsync(List<string> urls, int defaultTrackIndex, bool useHardwareAcceleration)
        {
            VideoOpenParameters = new AvrVideoOpenParameters(urls, defaultTrackIndex, useHardwareAcceleration);
            UseHardwareAcceleration = useHardwareAcceleration;
            tracks.Clear();
            foreach (var url in urls)
            {
                tracks.Add(new AvrPlayerTrack(url));
            }

            CurrentTrackIndex = TargetTrackIndex = Math.Max(0, Math.Min(defaultTrackIndex, tracks.Count - 1));
            Initialized = false;
            video = null;
            var trackUrl = CurrentTrack?.Url;
            opening = Task.Run(() => Mp4VideoFile.OpenAsync(trackUrl));
        }

        // Played to from the current frame; IVideoPlayer.Seek reaches it at once.
        public void SetTargetFrame(float frame)
        {
            TargetFrame = frame;
        }

        protected void SeekToTarget()
        {
            if (Initialized)
            {
                CurrentFrame = video.ClampFrame(TargetFrame);
                PlaybackSpeed = 0f;
                PlaybackStats.SeekCount++;
            }
        }

        private void Update()
        {
            if (opening != null && opening.IsCompleted)
            {
                var opened = opening;
                opening = null;
                if (opened.Status == TaskStatus.RanToCompletion)
                {
                    video = opened.Result;
                    CurrentTrack.CachedPacketCount = CurrentTrack.PacketCacheCapacity = video.FrameCount;
                    PlaybackStats.TrackCount = TrackCount;
                    CurrentFrame = 0f;
                    Initialized = true;
                    if (ForceSeekAfterVideoOpen)
                    {
                        SeekToTarget();
                    }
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

        public void IncreaseQuality()
        {
            if (TargetTrackIndex + 1 < Math.Min(TrackCount, MaxTrackIndex + 1))
            {
                TargetTrackIndex++;
            }
        }

        public void DecreaseQuality()
        {
            if (TargetTrackIndex > 0)
            {
                TargetTrackIndex--;
            }
        }
    }
}
