/*
 * Screens is a static entry point that forwards each stack operation to the ScreenStack held by
 * UIController.Instance. It adds helpers for UI Toolkit dialogs, a top-screen type check and
 * screen creation.
 */
using System;
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.UIToolkit.Common.Dialogs;

namespace Sydenor.UI.Common.ScreenSystem
{
    public static class Screens
    {
        /// <summary>
        /// Looked up on every access rather than cached, so calls always reach the stack the
        /// controller holds at that moment.
        /// </summary>
        private static ScreenStack Instance => UIController.Instance.ScreenStack;

        public static IScreen TopScreen => Instance.TopScreen;
        public static void Push(IScreen screen) => Instance.Push(screen);
        public static void Pop(IScreen screen, bool closeScreen = true) => Instance.Pop(screen, closeScreen);
        public static bool TryPopTo(IScreen screen) => Instance.TryPopTo(screen);
        public static void PopTo(IScreen screen) => Instance.PopTo(screen);
        public static void PopAbove(IScreen screen, Predicate<IScreen> doNotPopException = null) => 
            Instance.PopAbove(screen, doNotPopException);

        public static void NavigateTo(IScreen screen) => Instance.NavigateTo(screen);
        public static IScreen PopToFirst() => Instance.PopToFirst();
        public static void Clear() => Instance.Clear();
        public static IScreen Push(IScreenAddress screenAddress) => Instance.Push(screenAddress);
        public static IScreen NavigateTo(IScreenAddress screenAddress) => Instance.NavigateTo(screenAddress);
        public static bool Remove(Predicate<IScreen> predicate, string screenName = null, bool closeScreen = true) =>
            Instance.Remove(predicate, screenName, closeScreen);
        public static bool Remove(IScreen screen, bool closeScreen = true) => Instance.Remove(screen, closeScreen);
        public static IScreen GetScreen(Predicate<IScreen> predicate) => Instance.GetScreen(predicate);
        public static T GetScreen<T>(Predicate<T> predicate = null) where T : class, IScreen => 
            Instance.GetScreen(predicate);
        
        public static IScreenAddress CurrentAddress => Instance.CurrentAddress;
        /// <summary>
        /// False for an empty stack and for a legacy top screen.
        /// </summary>
        public static bool IsTopScreenUitk => Instance.TopScreen is Sydenor.UI.UIToolkit.UitkScreen;

        public static void ShowUitkDialog(UitkDialog dialog, bool showCloseButton = true)
        {
            // The dialog is silently dropped when the top screen is not a UI Toolkit screen.
            if (Instance.TopScreen is Sydenor.UI.UIToolkit.UitkScreen screen)
            {
                screen.ShowDialog(dialog, showCloseButton);
            }
        }

        public static TScreen Create<TScreen>() where TScreen : Sydenor.UI.UIToolkit.UitkScreen
        {
            // Only creates the screen; the caller still has to push it onto the stack.
            return Sydenor.UI.UIToolkit.UitkScreensManager.Instance.InstantiateScreen<TScreen>();
        }
    }
}
