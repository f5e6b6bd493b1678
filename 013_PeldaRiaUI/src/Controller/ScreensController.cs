/*
 * Keeps a stack of UIScreen children with Top as the last entry, sizes them to fill this rect and
 * decides which are active. Push and Pop notify the screen's controller and publish
 * ScreenAppearedMessage for the screen that becomes top. Insert and the forced closes inside PopTo
 * and PopToFirst skip those notifications. Only the final Pop triggers them. After every change,
 * UpdateScreensVisibility walks the stack from the top down.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using UnityEngine;

namespace PeldaRia.UI.Controller
{
    public class ScreensController : MonoBehaviourWithLog
    {
        private RectTransform    rectTransform;
        private IEventAggregator messenger;

        #region Properties

        public List<UIScreen> Screens { get; } = new List<UIScreen>();

        public UIScreen Top
        {
            get
            {
                return Screens.LastOrDefault();
            }
        }

        #endregion

        #region MonoBehaviour

        protected virtual void Awake()
        {
            // Must run first: Push and Pop publish through messenger, and LayoutScreens needs
            // rectTransform.
            messenger = IoC.Get<IEventAggregator>();

            rectTransform = this.GetComponent<RectTransform>();
            LayoutScreens();
        }

        #endregion

        #region Public Methods

        public void Push(UIScreen screen)
        {
            screen.Parent = transform;
            LayoutScreen(screen);
            Screens.Add(screen);
            UpdateScreensVisibility();
            var controller = screen.GetController();
            if (controller != null)
            {
                controller.OnAppear(true);
            }

            messenger.PublishOnUIThread(new ScreenAppearedMessage(screen, true));
        }

        /// <summary>
        /// index counts from the top, and 0 means push. With 3 screens and index 1, backshift is 2,
        /// so the new screen goes just under the current top. It also takes the top's sibling
        /// index, which places it below the top in the hierarchy. An index equal to Count inserts
        /// at the bottom; a larger index gives a negative list index. No controller hook or message
        /// fires here.
        /// </summary>
        public void Insert(UIScreen screen, int index)
        {
            if (index == 0)
            {
                Push(screen);
                return;
            }

            var backshift = Screens.Count - index;
            var siblingIndex = Screens[backshift].GetSiblingIndex();
            screen.Parent = transform;
            screen.SetSiblingIndex(siblingIndex);
            LayoutScreen(screen);
            Screens.Insert(backshift, screen);

            UpdateScreensVisibility();
        }

        public virtual void Pop()
        {
            if (Screens.Count == 0)
            {
                return;
            }

            var screen = Top;
            var controller = screen.GetController();
            if (controller != null)
            {
                controller.OnClose();
            }
            // The top screen is removed before visibility is recomputed, so the screens below it
            // can become active again.
            Screens.Remove(screen);
            UpdateScreensVisibility();
            // Unity destroys objects at the end of the frame, so the screen is still usable until
            // then.
            Destroy(screen.gameObject);

            // The new top gets OnAppear(false), meaning it surfaced again rather than being
            // pushed.
            screen = Top;
            if (screen != null)
            {
                controller = screen.GetController();
                if (controller != null)
                {
                    controller.OnAppear(false);
                }
                messenger.PublishOnUIThread(new ScreenAppearedMessage(screen, false));
            }
        }

        /// <summary>
        /// Closes everything between the first screen and the top, then pops the top. With [A, B,
        /// C, D], C and B are closed silently, and popping D makes A appear.
        /// </summary>
        public void PopToFirst()
        {
            if (Screens.Count < 2)
            {
                return;
            }

            while (Screens.Count > 2)
            {
                this.ForceCloseScreen(Screens[Screens.Count - 2]);
            }

            Pop();
        }

        public void PopTo(UIScreen screen)
        {
            // Uses the last occurrence. It does nothing if the screen is absent or already on top.
            // With [A, B, C, D], PopTo(B) closes C and then pops D.
            var index = Screens.LastIndexOf(screen);
            if (index == -1 || index == Screens.Count - 1)
            {
                return;
            }

            while (Screens.Count > index + 2)
            {
                this.ForceCloseScreen(Screens[Screens.Count - 2]);
            }

            Pop();
        }

        public void Close(UIScreen screen)
        {
            if (screen == Top)
            {
                Pop();
                return;
            }

            // Visibility is recomputed only if the screen was actually in the list.
            if (this.ForceCloseScreen(screen))
                UpdateScreensVisibility();
        }

        /// <summary>
        /// Destroys the object even when it is not in the list; the return value reports whether it
        /// was removed.
        /// </summary>
        private bool ForceCloseScreen(UIScreen screen)
        {
            var controller = screen.GetController();
            if (controller != null)
            {
                controller.OnClose();
            }

            Destroy(screen.gameObject);
            return Screens.Remove(screen);
        }

        /// <summary>
        /// Destroys every screen without calling OnClose and without recomputing visibility.
        /// </summary>
        public virtual void Clear()
        {
            foreach (var screen in Screens)
            {
                Destroy(screen.gameObject);   
            }
            Screens.Clear();
        }

        private void UpdateScreensVisibility()
        {
            // Screens stay active until a Plain screen has been passed; screens below it are
            // hidden unless KeepActive is set. With [A Plain, B Plain, C Overlay], C and B are
            // active and A is hidden. With [A Plain, B Overlay, C Overlay], all three are active.
            bool transparent = true;
            for (int i = Screens.Count - 1; i >= 0; --i)
            {
                var screen = Screens[i];
                if (screen.KeepActive)
                {
                    screen.Active = true;
                }
                else
                {
                    screen.Active = transparent;
                }
                if (screen.Style == ScreenStyle.Plain)
                {
                    transparent = false;
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Only the top screen's controller is told about application focus changes.
        /// </summary>
        protected virtual void OnApplicationFocus(bool focused)
        {
            if (Top != null)
            {
                var controller = Top.GetController();
                if (controller != null)
                {
                    controller.OnFocus(focused);
                }
            }
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
            LayoutScreens();
        }

        #endregion

        #region Private Methods

        private void LayoutScreens()
        {
            // Walks every child with a UIScreen, including ones not in the Screens list, so all of
            // them resize with this rect.
            foreach (Transform transform in transform)
            {
                UIScreen screen = transform.GetComponent<UIScreen>();
                if (screen)
                {
                    LayoutScreen(screen);
                }
            }
        }

        private void LayoutScreen(UIScreen screen)
        {
            screen.Size = rectTransform.rect.size;
            screen.Position = Vector2.zero;
        }

        #endregion
    }
}
