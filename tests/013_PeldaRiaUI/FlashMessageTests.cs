/*
 * Checks how flash messages slide in and out of a canvas 1920 wide and 1080 high. Each test opens
 * a UIScene, puts a FlashMessagesController over its root with CreateController, and builds
 * messages with CreateMessage. It then advances game time with UIScene.Frame or FramesFor before
 * reading position, size and whether the message still exists. As the assertions show, y grows
 * downward: a bottom message waits at y 1080 and rests at 1080 minus its height, while a top one
 * rests at 0 and leaves through negative y.
 */
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using PeldaRia.UI.FlashMessage;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.UI
{
    [Collection("EngineLoop")]
    public class FlashMessageTests
    {
        // A controller over the whole 1920x1080 canvas.
        private static FlashMessagesController CreateController(UIScene scene)
        {
            var area = new GameObject("FlashMessages", typeof(RectTransform));
            var rect = (RectTransform)area.transform;
            rect.SetParent(scene.Root, false);
            // Anchors from 0 to 1 with a zero size delta stretch the area over the whole parent,
            // so messages get the full canvas width.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return area.AddComponent<FlashMessagesController>();
        }

        /// <summary>
        /// The tests that hide messages themselves use the default of 0; the first test passes 0.5
        /// s and expects the message destroyed once that has run out.
        /// </summary>
        private static UIFlashMessage CreateMessage(string text, FlashMessageLocation location, float timeout = 0f)
        {
            var message = UIRect.Create<UIFlashMessage>();
            message.Text = text;
            message.Location = location;
            message.Timeout = timeout;
            return message;
        }

        [Fact]
        public void AMessageSlidesInAtTheBottomAndGoesAfterItsTimeout()
        {
            using var scene = new UIScene();
            CreateController(scene);
            var message = CreateMessage("Trainer connected", FlashMessageLocation.Bottom, timeout: 0.5f);

            message.Show();

            // Right after Show the message is full width and parked just below the bottom edge;
            // 0.35 s of frames is enough for it to slide up by its own height.
            Assert.Equal(new Vector2(0f, 1080f), message.Position);
            Assert.Equal(1920f, message.Width);
            Assert.InRange(message.Height, message.MinHeight, message.MaxHeight);
            UIScene.FramesFor(0.35f);
            Assert.Equal(new Vector2(0f, 1080f - message.Height), message.Position);

            UIScene.FramesFor(0.5f);
            // Comparing with null uses the engine's equality, which reports a destroyed object as
            // null.
            Assert.True(message == null);
        }

        [Theory]
        [InlineData(FlashMessageLocation.Top)]
        [InlineData(FlashMessageLocation.Bottom)]
        public void ShowingAShownMessageAgainLeavesItWhereItIs(FlashMessageLocation location)
        {
            using var scene = new UIScene();
            CreateController(scene);
            var message = CreateMessage("Saved", location);
            message.Show();
            UIScene.FramesFor(0.35f);
            var shown = message.Position;

            message.Show();
            UIScene.Frame();

            // A second Show and a frame must not restart the slide, so the message stays at y 0
            // for Top, or at 1080 minus its height for Bottom.
            Assert.Equal(location == FlashMessageLocation.Top ? 0f : 1080f - message.Height, shown.y, 2);
            Assert.Equal(shown, message.Position);
        }

        [Fact]
        public void HidingSlidesOutBeforeDestroyingAndHidingAllIsAtOnce()
        {
            using var scene = new UIScene();
            CreateController(scene);
            var first = CreateMessage("First", FlashMessageLocation.Top);
            var second = CreateMessage("Second", FlashMessageLocation.Bottom);
            var third = CreateMessage("Third", FlashMessageLocation.Bottom);
            first.Show();
            second.Show();
            third.Show();
            UIScene.FramesFor(0.35f);

            first.Hide();
            UIScene.FramesFor(0.15f);
            Assert.True(first != null);
            // Partway through hiding, the top message still exists and lies between fully out
            // (minus its height) and fully in (0).
            Assert.InRange(first.Position.y, -first.Height, 0f);
            UIScene.FramesFor(0.25f);
            Assert.True(first == null);

            // One HideWithoutDelay call takes every message, the third one included, off within a
            // single frame.
            second.HideWithoutDelay();
            UIScene.Frame();
            Assert.True(second == null);
            Assert.True(third == null);
        }

        [Theory]
        [InlineData(false, 1920f, 1f)]
        [InlineData(true, 1920f * 0.7111111f, 1f / 0.7111111f)]
        public void AHiResScreenNarrowsTheMessageAndScalesItBackUp(bool hiRes, float width, float scale)
        {
            using var scene = new UIScene();
            var controller = CreateController(scene);
            controller.HiResScreenDisplayed = () => hiRes;
            var message = CreateMessage("Saved", FlashMessageLocation.Bottom);

            message.Show();

            Assert.Equal(width, message.Width, 2);
            Assert.Equal(scale, message.Scale.y, 4);
            // Hidden just below the bottom edge, whatever the scale.
            Assert.Equal(1080f, message.Position.y, 2);
        }

        [Fact]
        public void WithoutAControllerShowAndHideDoNothing()
        {
            using var scene = new UIScene();
            var message = CreateMessage("Nobody listens", FlashMessageLocation.Bottom, timeout: 0.1f);

            message.Show();
            message.Hide();
            UIScene.FramesFor(0.2f);

            Assert.True(message != null);
            // With no controller the message gets no parent and is never destroyed, so the test
            // destroys it itself.
            Assert.Null(message.Parent);
            UnityEngine.Object.DestroyImmediate(message.gameObject);
        }
    }
}
