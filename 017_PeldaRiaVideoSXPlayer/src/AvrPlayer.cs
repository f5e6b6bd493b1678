// Stand-in for the SXPlayer plug-in's AvrPlayer (adaptive video renderer): a player component that
// decodes nothing. Opening a video fails at once (VideoOpenCompleted reports the error), so the
// player never becomes initialized and shows no frame; the settings it is given are kept.
using System;
using System.Collections.Generic;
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

        public double FrameRate => 0d;

        public int FrameCount => 0;

        public Vector2Int FrameSize => new Vector2Int(0, 0);

        public float CurrentFrame { get; private set; }

        public float TargetFrame { get; set; }

        public float PlaybackSpeed => 0f;

        public int TrackCount => tracks.Count;

        public int MaxTrackIndex { get; set; } = int.MaxValue;

        public int CurrentTrackIndex { get; private set; }

        public int TargetTrackIndex { get; private set; }

        public AvrPlayerTrack CurrentTrack => CurrentTrackIndex < tracks.Count ? tracks[CurrentTrackIndex] : null;

        public AvrPlayerTrack TargetTrack => TargetTrackIndex < tracks.Count ? tracks[TargetTrackIndex] : null;

        public int CachedPacketCount => CurrentTrack?.CachedPacketCount ?? 0;

        public int PacketCacheCapacity => CurrentTrack?.PacketCacheCapacity ?? 0;

        // Keeps the request and reports at once that no decoder could open it.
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
            VideoOpenCompleted?.Invoke(this, new NotSupportedException("No video decoder is available to open " + string.Join(", ", urls)));
        }

        public void SetTargetFrame(float frame)
        {
            TargetFrame = frame;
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
