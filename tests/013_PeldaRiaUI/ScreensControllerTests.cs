/*
 * Tests the screen stack of ScreensController. CreateController points Caliburn's IoC at the
 * test's event aggregator, answering null for any other type, and then adds the controller to an
 * area that fills the canvas. Screen builds a UIScreen with a given style and keep-active flag.
 * The Appeared handler, subscribed to the aggregator, records each ScreenAppearedMessage as its
 * screen paired with whether it came from a push.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.UI
{
    [Collection("EngineLoop")]
    public class ScreensControllerTests
    {
        private sealed class Appeared : IHandle<ScreenAppearedMessage>
        {
            public readonly List<(UIScreen, bool)> Messages = new List<(UIScreen, bool)>();

            public void Handle(ScreenAppearedMessage message) => Messages.Add((message.Screen, message.Pushed));
        }

        private static ScreensController CreateController(UIScene scene, IEventAggregator aggregator)
        {
            // Replaced in each test, so each controller resolves the aggregator that this test
            // subscribes to.
            IoC.GetInstance = (type, key) => type == typeof(IEventAggregator) ? aggregator : null;
            var area = new GameObject("Screens", typeof(RectTransform));
            var rect = (RectTransform)area.transform;
            rect.SetParent(scene.Root, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return area.AddComponent<ScreensController>();
        }

        private static UIScreen Screen(ScreenStyle style, bool keepActive = false)
        {
            var screen = UIRect.Create<UIScreen>();
            screen.Style = style;
            screen.KeepActive = keepActive;
            return screen;
        }

        [Fact]
        public void PushingAndPoppingShowsTheScreensDownToTheFirstPlainOneAndTellsWhoAppeared()
        {
            using var scene = new UIScene();
            var aggregator = new EventAggregator();
            var appeared = new Appeared();
            aggregator.Subscribe(appeared);
            var screens = CreateController(scene, aggregator);
            var a = Screen(ScreenStyle.Plain);
            var b = Screen(ScreenStyle.Plain);
            var c = Screen(ScreenStyle.Overlay);

            screens.Push(a);
            screens.Push(b);
            screens.Push(c);

            // A pushed screen takes the controller's full-canvas size.
            Assert.Equal(new Vector2(1920f, 1080f), c.Size);
            Assert.Same(c, screens.Top);
            // The overlay c leaves b beneath it active; a, which lies under the plain b, is
            // deactivated.
            Assert.Equal(new[] { false, true, true }, new[] { a.Active, b.Active, c.Active });

            screens.Pop();
            // A frame runs before c is checked as destroyed; b then reappears with Pushed set to
            // false.
            UIScene.Frame();

            Assert.True(c == null);
            Assert.Same(b, screens.Top);
            Assert.Equal(new[] { (a, true), (b, true), (c, true), (b, false) }, appeared.Messages);
        }

        [Fact]
        public void AScreenThatKeepsActiveStaysActiveUnderAPlainOne()
        {
            using var scene = new UIScene();
            var screens = CreateController(scene, new EventAggregator());
            var kept = Screen(ScreenStyle.Plain, keepActive: true);
            var hidden = Screen(ScreenStyle.Plain);

            screens.Push(kept);
            screens.Push(hidden);
            screens.Push(Screen(ScreenStyle.Plain));

            // KeepActive keeps the first screen active even though two plain screens lie above it.
            Assert.True(kept.Active);
            Assert.False(hidden.Active);
        }

        [Fact]
        public void PopToClosesTheScreensAboveSilentlyAndTellsOnlyTheTarget()
        {
            using var scene = new UIScene();
            var aggregator = new EventAggregator();
            var screens = CreateController(scene, aggregator);
            var first = Screen(ScreenStyle.Plain);
            screens.Push(first);
            screens.Push(Screen(ScreenStyle.Plain));
            screens.Push(Screen(ScreenStyle.Plain));
            var appeared = new Appeared();
            // Subscribed only after the pushes, so only the messages caused by PopTo are recorded.
            aggregator.Subscribe(appeared);

            screens.PopTo(first);

            Assert.Equal(new[] { first }, screens.Screens);
            Assert.True(first.Active);
            // Only the target reports that it appeared, with Pushed false; the screens closed
            // above it send nothing.
            Assert.Equal(new[] { (first, false) }, appeared.Messages);
        }
    }
}
