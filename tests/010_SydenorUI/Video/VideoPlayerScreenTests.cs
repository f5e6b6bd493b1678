using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sydenor.Backend.Video.DeepLink;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.Video.DeepLink;
using Sydenor.UI.UIToolkit.Video;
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

        public void Dispose() => rig.Dispose();

        private static void Play(double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(20);
                UIRig.Frames();
            }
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

            // The engine plays a video it is given on awake: the six seconds of the file start.
            Play(1.3);
            Assert.Equal(DisplayStyle.None, root.Q("LoadingSpinner").resolvedStyle.display);
            Assert.Equal(DisplayStyle.None, root.Q("ErrorView").resolvedStyle.display);
            Assert.Equal("00:00:05", root.Q<Label>("DurationTotal").text);
            Assert.True(playButton.ClassListContains("playing"));
            Assert.Equal("00:00:01", root.Q<Label>("DurationCurrent").text);

            using (var submit = NavigationSubmitEvent.GetPooled())
                playButton.SendEvent(submit);
            var paused = root.Q<Slider>("VideoSlider").value;
            Play(0.3);
            Assert.False(playButton.ClassListContains("playing"));
            Assert.Equal(paused, root.Q<Slider>("VideoSlider").value);
        }
    }
}
