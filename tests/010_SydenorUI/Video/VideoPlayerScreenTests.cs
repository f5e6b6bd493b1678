using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sydenor.Backend.Video.DeepLink;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.Video.DeepLink;
using Sydenor.UI.UIToolkit.Video;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Video
{
    /// <summary>
    /// The full-screen video player from its shipped view, opened by a show-video link (as a detail
    /// page's video preview opens it), playing the backend stand-in's seed video through the
    /// engine's video player.
    /// </summary>
    [Collection("EngineLoop")]
    public class VideoPlayerScreenTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(VideoPlayerScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(VideoPlayerScreen) + ".uxml"))));

        public void Dispose()
        {
            Time.captureDeltaTime = 0;
            rig.Dispose();
        }

        [Fact]
        public void TheVideoPlaysFromItsFileAndPauses()
        {
            var video = new Uri(Path.Combine(AppContext.BaseDirectory, "Data", "route-video.mp4")).AbsoluteUri;
            ((IDeeplinkMessageResolver)new ShowVideoResolver()).Resolve(
                new ShowVideoDeepLinkMessage(new Uri("com.sydenor://show-video?video-url=" + Uri.EscapeDataString(video))));
            var screen = Assert.IsType<VideoPlayerScreen>(rig.Stack.TopScreen);
            var root = screen.RootVisualElement;
            var playButton = root.Q<Button>("PlayButton");

            // The file is read off the main thread; then the engine plays it, as it was given on awake.
            Time.captureDeltaTime = 0.25f;
            var reading = Stopwatch.StartNew();
            while (root.Q("LoadingSpinner").resolvedStyle.display != DisplayStyle.None && reading.Elapsed.TotalSeconds < 10)
            {
                Thread.Yield();
                UIRig.Frames();
            }
            UIRig.Frames(6);
            Assert.Equal(DisplayStyle.None, root.Q("LoadingSpinner").resolvedStyle.display);
            Assert.Equal(DisplayStyle.None, root.Q("ErrorView").resolvedStyle.display);
            // The total is the slider's top, three frames short of the six-second file's 180: 5.9 s.
            Assert.Equal("00:00:05", root.Q<Label>("DurationTotal").text);
            Assert.True(playButton.ClassListContains("playing"));
            // Six frames of a quarter second; the clock shows the 1.25 s played when it last read the player.
            Assert.Equal("00:00:01", root.Q<Label>("DurationCurrent").text);

            using (var submit = NavigationSubmitEvent.GetPooled())
                playButton.SendEvent(submit);
            var paused = root.Q<Slider>("VideoSlider").value;
            UIRig.Frames(4);
            Assert.False(playButton.ClassListContains("playing"));
            Assert.Equal(paused, root.Q<Slider>("VideoSlider").value);
        }
    }
}
