/*
 * ScreenStack keeps an ordered list of screens with the top one last, parents them under a
 * "Screens" object and forces landscape auto-rotation when constructed. Each change first edits
 * the list and closes removed screens, unless asked only to detach them, then runs
 * ScreenStackModified. That method drops destroyed entries, refreshes CurrentAddress and re-sorts
 * by SortingOverride. It enables the top screen and whatever shows through overlays, notifies the
 * new top, applies scaling and publishes TopScreenChanged. Address-based Push and NavigateTo
 * resolve or reuse a screen and hand it the address first. Legacy canvas screens and UI Toolkit
 * screens take separate paths for setup, enabling and ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.ScreenSystem
{
    public class ScreenStack
    {
        public event Action AddressUpdated;

        /// <summary>
        /// The logger is created on first use and then kept in the field below.
        /// </summary>
        protected NLog.ILogger Log => log ??= SydenorLogger.GetLogger(this);
        private NLog.ILogger log;
        
        private readonly IEventAggregator messenger;
        private readonly GameObject root;
        private IScreenAddress currentAddress;

        private readonly ScreenAddressResolver screenAddressResolver = new();

        private List<IScreen> Stack { get; } = new();

        public ScreenStack(Transform uiRoot)
        {
            root = new GameObject("Screens");
            root.transform.parent = uiRoot;
            messenger = IoC.Get<IEventAggregator>();

            // Leaves portrait before auto-rotation is switched on, so the app starts in one of the
            // landscape orientations the flags below allow.
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }

            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToPortrait = false;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        
        public IScreenAddress CurrentAddress
        {
            get => currentAddress;
            private set
            {
                // This is a reference comparison, so an equal address held in a different object
                // still raises AddressUpdated.
                if (currentAddress == value)
                {
                    return;
                }

                currentAddress = value;
                AddressUpdated?.Invoke();
            }
        }
        
        /// <summary>
        /// Returns null when the stack is empty.
        /// </summary>
        public IScreen TopScreen => Stack.LastOrDefault();

        public bool HasScreen(IScreen screen) => Stack.Contains(screen);
        
        /// <summary>
        /// Gets the top screen in the stack that matches the predicate
        /// </summary>
        public IScreen GetScreen([NotNull] Predicate<IScreen> predicate)
        {
            return Stack.LastOrDefault(s => predicate(s));
        }
        
        public List<IScreen> GetScreens([NotNull] Predicate<IScreen> predicate)
        {
            return Stack.Where(s => predicate(s)).ToList();
        }
        
        /// <summary>
        /// Returns the topmost screen of type T that passes the predicate; a null predicate matches
        /// any T.
        /// </summary>
        public T GetScreen<T>(Predicate<T> predicate = null) where T : class, IScreen
        {
            return Stack.LastOrDefault(s =>
            {
                return s is T t && (predicate == null || predicate(t));
            }) as T;
        }

        public void Push(IScreen screen)
        {
            // A screen pushed twice is moved to the top instead of appearing twice.
            if (Stack.Contains(screen))
            {
                Log.Warn("Trying to push screen that is already in stack: {0}", screen?.name);
                Stack.Remove(screen);
            }
            
            // Screens that close when covered go as the new screen is pushed over them.
            foreach (var covered in Stack.Where(s => s.CloseWhenCovered).ToArray())
            {
                Stack.Remove(covered);
                CloseScreen(covered);
            }

            Stack.Add(screen);
            screen.transform.SetParent(root.transform);
            
            if (screen is UitkScreen uitkScreen)
            {
                SetUpUITKScreen(uitkScreen);
            }
            else if (screen is BaseScreen view)
            {
                SetUpLegacyScreen(view);
            }
            else
            {
                // By this point the screen is already in Stack and parented; the throw skips
                // ScreenStackModified.
                throw new NotSupportedException($"Screen type {screen.GetType()} is not supported.");
            }

            ScreenStackModified(true);
        }
        
        private void SetUpLegacyScreen(BaseScreen screen)
        {
            if (!screen.TryGetComponent<Canvas>(out var canvas))
            {
                canvas = screen.AddComponent<Canvas>();
            }

            if (!screen.TryGetComponent<CanvasScaler>(out var canvasScaler))
            {
                canvasScaler = screen.AddComponent<CanvasScaler>();
            }
            
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // With Expand, the canvas is never smaller than 1920x1080 in either dimension, so the
            // reference area always fits on screen.
            canvasScaler.referenceResolution = new Vector2(1920, 1080);
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }
        
        private void SetUpUITKScreen(UitkScreen screen)
        {
            screen.Panel.referenceResolution = new Vector2Int(1920, 1080);
        }

        public void Pop(IScreen screen, bool closeScreen = true)
        {
            var topScreen = TopScreen;
            // Only the top screen can be popped; anything else logs an error and leaves the stack
            // unchanged.
            if (topScreen != screen)
            {
                Log.Error("Trying to pop screen that is not on top: {0}", screen?.name);
                return;
            }

            Stack.Remove(screen);

            if (closeScreen)
            {
                CloseScreen(screen);
            }
            else
            {
                // Detaches the screen from the root without destroying it, so the caller keeps the
                // object.
                screen.transform.parent = null;
            }
            
            ScreenStackModified(false);
        }
        
        public bool Remove(IScreen screen, bool closeScreen = true)
        {
            return Remove(x => x == screen, screen?.name, closeScreen);
        }
        
        public bool Remove(Predicate<IScreen> predicate, string screenName = null, bool closeScreen = true)
        {
            // Removes only the topmost match, from anywhere in the stack, and closes no covered
            // screens.
            var screen = Stack.LastOrDefault(s => predicate(s));
            if (screen == null)
            {
                var allScreenNames = string.Join(", ", Stack.Select(s => s.name));
                Log.Warn("Trying to remove screen: [" + screenName +
                         "] that is not on stack: [" + allScreenNames + "]");
                return false;
            }

            Stack.Remove(screen);

            if (closeScreen)
            {
                CloseScreen(screen);
            }
            else
            {
                screen.transform.parent = null;
            }
            
            ScreenStackModified(false);
            return true;
        }

        public bool TryPopTo(IScreen screen)
        {
            if (!Stack.Contains(screen))
            {
                return false;
            }

            var screenIndex = Stack.IndexOf(screen);
            // Everything above the target goes but screens that never pop; the target itself stays.
            var removedScreens = Stack.Skip(screenIndex + 1).Where(x => !x.NeverPop).ToArray();
            // For example, the stack [A, B, C(NeverPop), D] popped to A becomes [A, C].
            Stack.RemoveAll(s => removedScreens.Contains(s));

            // Closes the removed screens top-down, so D is closed before B.
            foreach (var s in Enumerable.Reverse(removedScreens))
            {
                CloseScreen(s);
            }
            ScreenStackModified(false);
            return true;
        }
        
        public void PopTo(IScreen screen)
        {
            if (!TryPopTo(screen))
            {
                Log.Error("Screen not in stack while trying to pop-to: {0}", screen?.name);
            }
        }
        
        public void PopAbove(IScreen screen, Predicate<IScreen> doNotPopException)
        {
            if (!Stack.Contains(screen))
            {
                Log.Error("Screen not in stack while trying to pop-above: {0}", screen?.name);
                return;
            }
            
            var screenIndex = Stack.IndexOf(screen);
            // Works like TryPopTo, but also spares screens that match doNotPopException; with a
            // null exception only NeverPop screens stay.
            var removedScreens = Stack.Skip(screenIndex + 1).Where(x =>
                !x.NeverPop && (doNotPopException == null || !doNotPopException(x))).ToArray();
            Stack.RemoveAll(s => removedScreens.Contains(s));

            foreach (var s in Enumerable.Reverse(removedScreens))
            {
                CloseScreen(s);
            }
            ScreenStackModified(false);
        }

        public void NavigateTo(IScreen screen)
        {
            // A screen already in the stack is uncovered by popping down to it; otherwise it is
            // pushed.
            if (Stack.Contains(screen))
            {
                PopTo(screen);
            }
            else
            {
                Push(screen);
            }
        }
        
        public IScreen PopToFirst()
        {
            // Returns null with zero or one screen, even though the stack may hold one; otherwise
            // everything above the bottom screen, apart from NeverPop screens, is popped.
            if (Stack.Count <= 1)
            {
                return null;
            }

            var screen = Stack.First();
            PopTo(screen);
            return screen;
        }
        
        public void Clear()
        {
            // The stack is copied before it is cleared, then closed top-down; NeverPop is ignored
            // here.
            var stackToRemove = Stack.ToArray();
            Stack.Clear();
            foreach (var screen in Enumerable.Reverse(stackToRemove))
            {
                CloseScreen(screen);
            }
            ScreenStackModified(false);
        }

        public IScreen Push(IScreenAddress screenAddress)
        {
            var screen = screenAddressResolver.ResolveScreenAddress(screenAddress);
            SetAddressableScreenAddress(screen, screenAddress);
            Push(screen);
            return screen;
        }
        
        public IScreen NavigateTo(IScreenAddress screenAddress)
        {
            // Reuses the topmost addressable screen whose current address has the same ScreenType.
            // It receives the new address and is uncovered; without such a screen, a new one is
            // resolved and pushed.
            var screen = Stack.LastOrDefault(s => s is IAddressableScreen adp && adp.Address?.ScreenType == screenAddress.ScreenType);
            if (screen == null)
            {
                return Push(screenAddress);
            }
            else
            {
                SetAddressableScreenAddress(screen, screenAddress);
                PopTo(screen);
                return screen;
            }
        }

        public void ScalingSettingsChanged()
        {
            Scaler.ReloadScaling();
            // Reloads the scaling settings and applies them to every screen in the stack, not only
            // the top one.
            Scaler.ApplyScaling(Stack);
        }

        private void CloseScreen(IScreen screen)
        {
            // Only legacy screens get an OnClose call on their controller; UI Toolkit screens are
            // just destroyed.
            if (screen is BaseScreen view)
            {
                var controller = view.GetController();
                if (controller != null)
                {
                    controller.OnClose();
                }
            }

            UnityEngine.Object.Destroy(screen.gameObject);
        }

        private void SetAddressableScreenAddress(IScreen screen, IScreenAddress address)
        {
            (screen as IAddressableScreen)?.SetAddress(address);
            (screen as UitkScreen)?.BaseController?.SetScreenAddress(address);
        }

        private void ScreenStackModified(bool pushedNewScreen)
        {
            // Drops plain null entries and Unity objects that have been destroyed, which Unity's
            // overloaded equality reports as null.
            Stack.RemoveAll(s => s == null || (s is UnityEngine.Object unityObject && unityObject == null));

            // The address becomes null when the stack is empty or the top screen is not
            // addressable.
            CurrentAddress = (TopScreen as IAddressableScreen)?.Address;

            // The stack can be reordered here, so TopScreen below is the screen with the highest
            // sorting order.
            SetScreenOrder();

            var allNonOverlayClosed = true;
            // Walks from the top down. The top screen is always enabled, and a lower screen is
            // enabled only if it is KeepActive or every screen above it is an overlay. For
            // example, in [A, B, C(overlay)], C and B are enabled while A is disabled unless it is
            // KeepActive.
            for (var i = Stack.Count - 1; i >= 0; i--)
            {
                var screen = Stack[i];
                EnableScreen(screen, screen.KeepActive || allNonOverlayClosed);
                allNonOverlayClosed = allNonOverlayClosed && screen.IsOverlayScreen;
            }

            // Only the new top screen's controller is told it appeared, along with whether this
            // change was a push.
            switch (TopScreen)
            {
                case UitkScreen uitkScreen:
                    uitkScreen.BaseController?.OnAppear(pushedNewScreen);
                    uitkScreen.OnScreenAppeared(pushedNewScreen);
                    break;
                case BaseScreen baseScreen:
                    baseScreen.GetController()?.OnAppear(pushedNewScreen);
                    break;
            }

            Scaler.ApplyScaling(Stack);

            // Raises the toast margin while any training screen is in the stack.
            UIController.Instance.ToastController.SetBottomMargin(Stack
                    .Any(s => s is UIToolkit.Training.TrainingScreen)
                ? 196f
                : 0f);
            
            // Keyboard/controller navigation follows the UI Toolkit top screen and is cleared when
            // the top screen is a legacy one.
            if (TopScreen is UitkScreen uitkTopScreen)
            {
                uitkTopScreen.SetNavigationActive();
            }
            else
            {
                UIToolkit.Common.Navigation.UitkNavigation.ActiveNavigation = null;
            }
            
            messenger.PublishOnUIThread(new TopScreenChanged(TopScreen, pushedNewScreen));
        }
        
        private void EnableScreen(IScreen screen, bool enable)
        {
            // A legacy screen that has both a CanvasScaler and a UINavigation has those components
            // and the view toggled as well; every other screen only changes Active.
            if (screen is BaseScreen view && view.TryGetComponent<CanvasScaler>(out var canvasScaler) &&
                view.TryGetComponent<UINavigation>(out var navigation))
            {
                if (enable)
                { 
                    screen.Active = true;
                    canvasScaler.enabled = true;
                    view.enabled = true;
                    navigation.enabled = true;
                }
                else
                {
                    screen.Active = false; // Because we only allow screens on the stack to be active
                    navigation.enabled = false;
                    view.enabled = false;
                    canvasScaler.enabled = false;
                }
                
            }
            else
            {
                screen.Active = enable;
            }
        }

        private void SetScreenOrder()
        {
            if (Stack.Count == 0)
            {
                return;
            }
            
            // A screen's order is its SortingOverride or its current index. OrderBy is stable, so
            // ties keep their stack order. For example, [A, B(override 10), C] gets the orders 0,
            // 10 and 2 and is re-sorted to [A, C, B], which makes B the top.
            var sorted = Stack.Select((screen, i) => (screen: screen, order: screen.SortingOverride ?? i))
                .OrderBy(s => s.order).ToList();
            
            Stack.Clear();
            Stack.AddRange(sorted.Select(s => s.screen));
            
            for (var i = 0; i < sorted.Count; i++)
            {
                var screenTuple = sorted[i];
                var screen = screenTuple.screen;
                var order = screenTuple.order;
                screen.transform.SetSiblingIndex(i);
                
                switch (screen)
                {
                    case UitkScreen uitkScreen:
                        var panel = uitkScreen.Panel;
                        panel.sortingOrder = order;
                        break;
                    case BaseScreen baseScreen:
                        // Legacy screens are given a Canvas in SetUpLegacyScreen when they are
                        // pushed.
                        baseScreen.GetComponent<Canvas>().sortingOrder = order;
                        break;
                }
            }
        }
    }
}
