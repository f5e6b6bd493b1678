using System;
using Caliburn.Micro;
using PeldaRia.Video;
using UnityEngine;

namespace Sydenor.Tests.AR
{
    // A video recorded at one frame per metre of route: frame and distance are the same number.
    internal sealed class MetreSync : IVideoSync
    {
        public MetreSync(int frames) => LastVideoFrame = frames - 1;

        public int LastVideoFrame { get; }
        public float LastDistance => LastVideoFrame;
        public float GetVideoFrameAtDistance(float distance) => Mathf.Clamp(distance, 0, LastVideoFrame);
        public float GetVideoFrameAtDistanceUnclamped(float distance) => distance;
        public float GetDistanceForVideoFrame(float frame) => Mathf.Clamp(frame, 0, LastVideoFrame);
        public float GetDistanceForVideoFrameUnclamped(float frame) => frame;
        public float GetVideoSpeedAtDistance(float distance) => 10f;
    }

    // The player as the AR code sees it: the test moves its frame.
    internal sealed class ScriptedPlayer : IVideoPlayer
    {
        public bool Initialized => true;
        public float CurrentFrame { get; set; }
        public float TargetFrame { get; set; }
        public float PlaybackSpeed { get; set; } = 1f;
        public Renderer VideoRenderer => null;
        public void OpenVideo(string url) { }
        public void Seek(float frame) => CurrentFrame = frame;
        public void SetVideoRendererEnabled(bool enabled) { }
    }

    // The AR objects ask the container for the player when they wake.
    internal sealed class ARTestRig : IDisposable
    {
        public ARTestRig()
        {
            IoC.GetInstance = (type, key) => type == typeof(IVideoPlayer) ? Player : null;
            Root = new GameObject("AR");
        }

        public ScriptedPlayer Player { get; } = new ScriptedPlayer();

        public GameObject Root { get; }

        public static void Frame() => EngineLoop.RunFrame();

        public static void AssertNear(Vector3 expected, Vector3 actual) =>
            Xunit.Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, was {actual}");

        public void Dispose() => UnityEngine.Object.DestroyImmediate(Root);
    }
}
