/*
 * Acts as the root of one screen: a Canvas with a GraphicRaycaster and a full-size dialog layer
 * that ShowDialog and HideDialog forward to. Closing goes through the ScreensController found
 * among this object's parents when there is one. Otherwise the screen calls its own controller's
 * OnClose and destroys its GameObject. Because the class implements IEscapeHandler,
 * UIRect.Initialize adds an EscapeInput to every screen, and OnEscape closes the screen a frame
 * later when CloseOnEscape is set. CreateScreen chooses a subclass per platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PeldaRia.Common;
using PeldaRia.UI.Controller;
using PeldaRia.UI.Dialogs;
using PeldaRia.UI.Events;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    public class UIScreen : UIRect, IEscapeHandler
    {
        protected UIDialogsView DialogsView { get; private set; }

        private ScreensController screensController;

        public Canvas CanvasComponent { get; private set; }

        public GraphicRaycaster GraphicRaycasterComponent { get; private set; }

        public ScreenStyle Style { get; set; }

        public bool BlockEscape { get; set; }

        public bool CloseOnEscape { get; set; }

        public bool KeepActive { get; set; }

        public int DialogCount
        {
            get { return DialogsView.DialogCount; }
        }

        /// <summary>
        /// False when no ScreensController is found above this screen.
        /// </summary>
        public bool IsOnTop
        {
            get
            {
                ScreensController screens = GetScreensController();
                return screens != null && screens.Top == this;
            }
        }

        public ScreenControllerBase GetController()
        {
            return GetController<ScreenControllerBase>();
        }

        public T GetController<T>() where T : ScreenControllerBase
        {
            return GetComponent<T>();
        }

        public virtual void ShowDialog(UIView dialog, bool modal, Action completed = null)
        {
            DialogsView.ShowDialog(dialog, modal, completed);
        }

        public virtual void HideDialog(UIView dialog, Action completed = null)
        {
            DialogsView.HideDialog(dialog, completed);
        }

        public virtual void Close()
        {
            ScreensController screens = GetScreensController();
            if (screens != null)
            {
                screens.Close(this);
            }
            else
            {
                ScreenControllerBase controller = GetController();
                if (controller != null)
                {
                    controller.OnClose();
                }
                Destroy(gameObject);
            }
        }

        public static PlatformType? EditorPlatformType { get; set; }

        /// <summary>
        /// A screen that has one layout for every platform.
        /// </summary>
        public static S CreateScreen<S>()
            where S : UIScreen
        {
            return UIRect.Create<S>();
        }

        /// <summary>
        /// A screen whose base layout serves phones, and the D layout every other platform.
        /// </summary>
        public static S CreateScreen<S, D>()
            where S : UIScreen
            where D : S
        {
            return CreateScreen<S, D, S, D>();
        }

        /// <summary>
        /// The tvOS check comes before the phone check, and every other platform gets D.
        /// CreateScreen&lt;S, D&gt; passes S as M and D as T, so tvOS also uses D.
        /// </summary>
        public static S CreateScreen<S, D, M, T>()
            where S : UIScreen
            where D : S
            where M : S
            where T : S
        {
            if (Platform.IsTvOs)
            {
                return UIRect.Create<T>();
            }
            else if (Platform.IsPhone)
            {
                return UIRect.Create<M>();
            }
            else
            {
                return UIRect.Create<D>();
            }
        }

        /// <summary>
        /// Navigation is a struct, so each item's copy is edited and then assigned back. Every item
        /// becomes Explicit; a null connections leaves its neighbours unchanged. Otherwise
        /// connections needs an entry for every index in items, and -1 means no neighbour in that
        /// direction.
        /// </summary>
        public void SetExplicitNavigation(IList<Selectable> items, Dictionary<int, NavigationConnection> connections)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Selectable item = items[i];

                Navigation navigation = item.navigation;
                navigation.mode = Navigation.Mode.Explicit;
                if (connections != null)
                {
                    NavigationConnection connection = connections[i];

                    navigation.selectOnRight = connection.Right == -1 ? null : items[connection.Right];
                    navigation.selectOnDown = connection.Down == -1 ? null : items[connection.Down];
                    navigation.selectOnLeft = connection.Left == -1 ? null : items[connection.Left];
                    navigation.selectOnUp = connection.Up == -1 ? null : items[connection.Up];
                }

                item.navigation = navigation;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            CanvasComponent = AddComponent<Canvas>();
            GraphicRaycasterComponent = AddComponent<GraphicRaycaster>();
            Style = ScreenStyle.Plain;
            DialogsView = CreateDialogsView();
        }

        /// <summary>
        /// Runs from Initialize, so an override executes before anything a subclass sets after its
        /// own base.Initialize() call.
        /// </summary>
        protected virtual UIDialogsView CreateDialogsView()
        {
            return UIRect.Create<UIDialogsView>(transform);
        }

        /// <summary>
        /// The dialog layer always covers the whole screen, starting at its top-left corner.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            DialogsView.Position = new Vector2(0.0f, 0.0f);
            DialogsView.Size = Size;
        }

        /// <summary>
        /// GetComponentsInParent searches this GameObject and its ancestors, including inactive
        /// ones. The first hit is cached, but a miss is not, so later calls search again.
        /// </summary>
        private ScreensController GetScreensController()
        {
            if (screensController != null)
            {
                return screensController;
            }

            ScreensController[] components = GetComponentsInParent<ScreensController>(true);
            if (components == null || components.Length == 0)
            {
                return null;
            }

            screensController = components[0];

            return screensController;
        }

        /// <summary>
        /// Waits one frame before calling Close, so the screen is not closed inside the escape
        /// handling that requested it.
        /// </summary>
        private IEnumerator CloseInNextFrame()
        {
            yield return null;

            Close();
        }

        public virtual void OnEscape()
        {
            if (CloseOnEscape)
            {
                StartCoroutine(CloseInNextFrame());
            }
        }
    }
}
