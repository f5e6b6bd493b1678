// Stand-in for PeldaRia.Video.SXPlayer.AvrPlayer (the AVR video player plug-in component): it has no
// decoder, so opening a video completes on the next frame with an error, and the player keeps the
// settings and target frame it is given; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayer : MonoBehaviour
    {
        public event Action<AvrPlayer, Exception> VideoOpenCompleted;

        // Raised when the decoder loses an open video, which never happens here.
        public event Action<AvrPlayer> VideoReopenNeeded { add { } remove { } }

        public bool UseOcclusion { get; set; }

        public SXPlayerRenderMode RenderMode { get; set; }

        public RenderTexture OutputTexture { get; set; }

        // Known once a video is open: none is, so these stay zero.
        public double FrameRate => 0d;

        public long FrameCount => 0;

        public Vector2Int FrameSize => new Vector2Int(0, 0);

        private float targetFrame;

        // The frame to show next; with no open video there is nothing to show.
        public void SetTargetFrame(float frame)
        {
            targetFrame = frame;
        }

        public void OpenVideoAsync(List<string> urls, int skipFrames, bool hardwareAcceleration)
        {
            var error = new NotSupportedException("This build has no video decoder.");
            EngineLoop.MainThreadContext.Post(_ =>
            {
                if (this != null)
                    VideoOpenCompleted?.Invoke(this, error);
            }, null);
        }
    }
}
