/*
 * Shows toasts with timeouts and checks them through Shown, the parent of their Root, and the
 * static IsShown and Hide, which take the toast's text. FramesUntil runs frames with short sleeps
 * so the real-time timeouts can elapse.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Common
{
    /// <summary>
    /// Toasts shown through the UIController's ToastController: one per id, gone after their
    /// timeout.
    /// </summary>
    [Collection("EngineLoop")]
    public class ToastTests : IDisposable
    {
        private readonly UIRig rig = new UIRig();

        public void Dispose() => rig.Dispose();

        // Runs frames until the condition holds or two seconds have passed.
        private static bool FramesUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // Sleeping ten milliseconds per frame lets the wall clock move; the condition is
            // tested once more at the end, so a hit on the last pass still counts.
            while (!condition() && clock.ElapsedMilliseconds < 2000)
            {
                Thread.Sleep(10);
                UIRig.Frames();
            }
            return condition();
        }

        [Fact]
        public void AToastWithTheSameIdReplacesTheShownOneAndEachGoesAfterItsTimeout()
        {
            var first = new Toast("Saved", ToastStyle.Info);
            var second = new Toast("Saved", ToastStyle.Info);
            var other = new Toast("Offline", ToastStyle.Warning);

            first.Show(TimeSpan.FromSeconds(30));
            other.Show(TimeSpan.FromMilliseconds(100));
            second.Show(TimeSpan.FromMilliseconds(150));

            // first and second share the text "Saved", so second's Show takes first off at once,
            // while other stays beside second in the same parent.
            Assert.False(first.Shown);
            Assert.Null(first.Root.parent);
            Assert.True(second.Shown && other.Shown);
            Assert.Same(other.Root.parent, second.Root.parent);

            Assert.True(FramesUntil(() => !second.Shown && second.Root.parent == null));
            Assert.False(other.Shown);
            Assert.Null(other.Root.parent);
        }

        [Fact]
        public void AToastWithNoTimeoutStaysUntilHidden()
        {
            var toast = new Toast("Update available");

            // A zero timeout means none here, so the toast is still shown after 50 ms and three
            // frames.
            toast.Show(TimeSpan.Zero);
            Thread.Sleep(50);
            UIRig.Frames(3);
            Assert.True(Toast.IsShown("Update available"));

            Toast.Hide("Update available");
            Assert.False(toast.Shown);
        }
    }
}
