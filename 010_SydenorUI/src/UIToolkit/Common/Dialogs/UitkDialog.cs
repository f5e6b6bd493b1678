/*
 * Base class for toolkit dialogs. Subclasses supply Root, and optionally a placement style and
 * escape handling, while closing is delegated to CloseActionInternal, which is assigned from
 * outside. ReScan translates the root and, once the root has a parent, creates the navigation
 * object over that parent on first use. It then lets the subclass configure navigation, scans the
 * hierarchy and focuses the default element. AutomaticNavigation is the default configuration,
 * linking the focusable elements in Root with the close button.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public abstract class UitkDialog
    {
        public abstract VisualElement Root { get; }

        public virtual PlacementStyle Style { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// The parent of Root, which also holds the close button; null until Root is attached.
        /// </summary>
        private VisualElement ExtendedRoot => Root.parent;

        public UitkNavigation Navigation { get; private set; }

        public Action CloseActionInternal { get; set; }
        /// <summary>
        /// Without a CloseActionInternal assigned, Close does nothing.
        /// </summary>
        public void Close() => CloseActionInternal?.Invoke();
        
        /// <summary>
        /// The result is stored before the close action runs, so that action can already read
        /// DialogResult.
        /// </summary>
        public void Close(object result)
        {
            DialogResult = result;
            CloseActionInternal?.Invoke();
        }

        /// <summary>
        /// Created once per dialog; nothing in this class completes it.
        /// </summary>
        public TaskCompletionSource<object> Lifetime { get; private set; } = new();
        public object DialogResult { get; set; }

        public virtual void OnClose() => Navigation.TearDown();
        
        public virtual void OnEscape()
        {
            
        }

        /// <summary>
        /// Searched on the parent of Root, not inside Root; null when Root has no parent or no
        /// button named CloseButton.
        /// </summary>
        protected Button CloseButton => Root.parent?.Q<Button>("CloseButton");

        protected virtual void SetUpNavigation(INavigationSetup navigation)
        {
            AutomaticNavigation(navigation);
        }

        public void ReScan()
        {
            UitkScreen.AutomaticTranslation(Root);

            if (ExtendedRoot == null)
            {
                return;
            }

            // Created only once, so OnEscape is subscribed to OnCancelPressed a single time
            // however often ReScan runs.
            if (Navigation == null)
            {
                Navigation = new UitkNavigation(ExtendedRoot);
                Navigation.OnCancelPressed += OnEscape;
            }

            // The using block disposes the setup before ScanHierarchy, so the configuration is
            // finished when the scan runs.
            using (var setup = Navigation.GetSetup())
            {
                SetUpNavigation(setup);
            }
            Navigation.ScanHierarchy(ExtendedRoot);
            
            Navigation.FocusDefault();
        }

        protected void AutomaticNavigation(INavigationSetup navigation)
        {
            var close = CloseButton;
            var focusables = Root.Query().Where(x => x.focusable).ToList();
            
            foreach (var focusable in focusables)
            {
                // Down is given only Root, without the close button, unlike the other three
                // directions.
                focusable.Navigation(navigation)
                    .Left(Root, close)
                    .Right(Root, close)
                    .Up(Root, close)
                    .Down(Root);
            }

            if (close != null)
            {
                close.Navigation(navigation)
                    .Left(focusables)
                    .Right(focusables)
                    .Up(focusables)
                    .Down(focusables);
            }

            // The close button is appended after the focusables in the default focus list.
            Navigation.Default = focusables.Append(close).ToList();
        }
        
        /// <summary>
        /// Nullable fields let a dialog leave any placement option unset.
        /// </summary>
        public struct PlacementStyle
        {
            public UnityEngine.Color? OverlayColor;
            public UnityEngine.Color? BackgroundColor;
            public Justify? Alignment;
            public float? VerticalPadding;
        }
    }
}
