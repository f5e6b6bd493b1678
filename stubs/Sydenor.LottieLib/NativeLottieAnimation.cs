// Stand-in for the native Lottie rasteriser that Sydenor.LottieLib wraps (a native plug-in, not
// rebuilt): it reads an animation's frame rate and frame count from its JSON and draws nothing.
using System;
using System.Text.Json;
using Unity.Collections;
using UnityEngine;

namespace Sydenor.LottieLib
{
    /// <summary>
    /// A Lottie animation ready to render: its frame rate and frame count come from the JSON's
    /// "fr", "ip" and "op" fields. Frames are drawn by the native Lottie rasteriser, which this
    /// build does not have, so Render leaves the buffer as it is.
    /// </summary>
    public struct NativeLottieAnimation : IDisposable
    {
        private double frameRate;
        private uint totalFrames;

        public string CacheKey { get; private set; }

        public bool IsCreated { get; private set; }

        public static NativeLottieAnimation FromJson(string json, string cacheKey)
        {
            var animation = new NativeLottieAnimation { CacheKey = cacheKey };
            if (string.IsNullOrEmpty(json))
            {
                return animation;
            }

            try
            {
                using var document = JsonDocument.Parse(json);
                var root = document.RootElement;
                if (root.TryGetProperty("fr", out var fr) && root.TryGetProperty("ip", out var ip) && root.TryGetProperty("op", out var op)
                    && fr.GetDouble() > 0 && op.GetDouble() > ip.GetDouble())
                {
                    animation.frameRate = fr.GetDouble();
                    animation.totalFrames = (uint)Math.Ceiling(op.GetDouble() - ip.GetDouble());
                    animation.IsCreated = true;
                }
            }
            catch (JsonException)
            {
            }

            return animation;
        }

        public double GetFrameRate() => frameRate;

        public uint GetTotalFrame() => totalFrames;

        /// <summary>
        /// Draws the frame into the buffer of width x height pixels, bytesPerLine bytes a row.
        /// </summary>
        public void Render(uint frame, uint width, uint height, NativeArray<Color32> buffer, uint bytesPerLine)
        {
        }

        public void Dispose()
        {
            IsCreated = false;
        }
    }
}
