using System;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.UI
{
    // The engine stand-in is one process-wide scene, so the tests that run its frames run one at a
    // time.
    [CollectionDefinition("EngineLoop", DisableParallelization = true)]
    public class EngineLoopCollection
    {
    }

    // A screen-space canvas to put views under; destroyed with everything under it.
    public sealed class UIScene : IDisposable
    {
        public UIScene()
        {
            Canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            Frame();
        }

        public GameObject Canvas { get; }

        public Transform Root => Canvas.transform;

        public static void Frame() => EngineLoop.RunFrame();

        // Runs frames until the given seconds of game time have passed.
        public static void FramesFor(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                Thread.Sleep(10);
                EngineLoop.RunFrame();
            }
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(Canvas);
        }
    }
}
