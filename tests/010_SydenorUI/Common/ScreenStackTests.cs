/*
 * Four empty UitkScreen subclasses, all registered with the same UIRig.ScreenView, are made by the
 * rig's manager and pushed, popped and cleared on its stack. A TopScreens handler subscribed in
 * the constructor records every TopScreenChanged as a screen and a pushed flag, so the first test
 * can check the exact order of top changes. Popped and destroyed screens go only when a frame
 * runs, so the tests call UIRig.Frames before checking them.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Common
{
    /// <summary>
    /// These classes differ only in name, and a screen made from one carries that name, as the
    /// check on detail.name shows.
    /// </summary>
    public class HomeScreen : UitkScreen { }
    public class DetailScreen : UitkScreen { }
    public class InfoOverlay : UitkScreen { }
    public class LoginTestScreen : UitkScreen { }

    /// <summary>
    /// UI Toolkit screens made by UitkScreensManager from their prefabs and navigated on the
    /// UIController's ScreenStack.
    /// </summary>
    [Collection("EngineLoop")]
    public class ScreenStackTests : IDisposable
    {
        private readonly UIRig rig = new UIRig(
            (typeof(HomeScreen), UIRig.ScreenView), (typeof(DetailScreen), UIRig.ScreenView),
            (typeof(InfoOverlay), UIRig.ScreenView), (typeof(LoginTestScreen), UIRig.ScreenView));

        private readonly List<(IScreen, bool)> topChanges = new List<(IScreen, bool)>();

        private sealed class TopScreens : IHandle<TopScreenChanged>
        {
            private readonly List<(IScreen, bool)> changes;
            public TopScreens(List<(IScreen, bool)> changes) => this.changes = changes;
            public void Handle(TopScreenChanged message) => changes.Add((message.Screen, message.Pushed));
        }

        // Held here: the messenger keeps its subscribers only weakly.
        private readonly TopScreens subscriber;

        public ScreenStackTests() => rig.Messenger.Subscribe(subscriber = new TopScreens(topChanges));

        public void Dispose() => rig.Dispose();

        [Fact]
        public void PushingBackAndReplacingShowTheTopScreenAndTheOnesUnderAnOverlay()
        {
            var stack = rig.Stack;
            var home = rig.Manager.InstantiateScreen<HomeScreen>();
            var detail = rig.Manager.InstantiateScreen<DetailScreen>();
            var info = rig.Manager.InstantiateScreen<InfoOverlay>();
            // The screen is marked as an overlay before it is pushed; the Active check below shows
            // detail staying active under it while home is not.
            info.IsOverlayScreen = true;

            stack.Push(home);
            stack.Push(detail);
            stack.Push(info);

            Assert.Equal("DetailScreen", detail.name);
            Assert.Same(info, stack.TopScreen);
            Assert.Equal(new[] { false, true, true }, new[] { home.Active, detail.Active, info.Active });

            // Back twice: the popped screens go at the end of the frame.
            stack.Pop(info);
            stack.Pop(detail);
            UIRig.Frames();

            // Unity's == is true against null for destroyed objects, so this checks that both were
            // destroyed, not that the variables were cleared.
            Assert.True(info == null && detail == null);
            Assert.Same(home, stack.TopScreen);
            Assert.True(home.Active);

            // Replacing the stack, as the start-up screen does.
            var login = rig.Manager.InstantiateScreen<LoginTestScreen>();
            stack.Clear();
            stack.Push(login);
            UIRig.Frames();

            Assert.True(home == null);
            Assert.Same(login, stack.TopScreen);
            // Traced: three pushes give (home, true), (detail, true) and (info, true). Popping
            // info and then detail makes detail and then home the top, each with false. Clear
            // gives (null, false), and pushing login gives (login, true).
            Assert.Equal(new (IScreen, bool)[] { (home, true), (detail, true), (info, true), (detail, false), (home, false), (null, false), (login, true) },
                topChanges);
        }

        [Fact]
        public void AScreenDestroyedElsewhereLeavesTheStackAtTheNextPush()
        {
            var stack = rig.Stack;
            var home = rig.Manager.InstantiateScreen<HomeScreen>();
            var detail = rig.Manager.InstantiateScreen<DetailScreen>();
            stack.Push(home);
            stack.Push(detail);

            // Destroy waits until the frame ends, so a frame runs before the next push and pop,
            // which leave home as the top and active again.
            UnityEngine.Object.Destroy(detail.gameObject);
            UIRig.Frames();
            var info = rig.Manager.InstantiateScreen<InfoOverlay>();
            stack.Push(info);
            stack.Pop(info);
            UIRig.Frames();

            Assert.Same(home, stack.TopScreen);
            Assert.True(home.Active);
        }

        [Fact]
        public void AScreenWithNoPrefabIsNotDefined()
        {
            // UitkScreen itself was never registered with the rig, so the manager throws instead
            // of making it.
            var error = Assert.Throws<ArgumentOutOfRangeException>(() => rig.Manager.InstantiateScreen<UitkScreen>());
            Assert.Contains("UitkScreen is not defined", error.Message);
        }
    }
}
