/*
 * Tracks keyboard and controller focus among registered Selectables on one screen and moves a
 * highlight container over the focused item. Nodes are kept in Map, keyed by their UIRect, and
 * UpdateTopology builds an Index-sorted tab order from them. Each frame, Update reads the
 * EventSystem selection and switches navigation off on a mouse press or scroll. When the
 * selection, its position or its target size changes, Update pushes it onto the history, scrolls
 * it into view, calls focus and defocus on the containers, and repositions the highlight, animated
 * when the distance is short. Selected is the last history entry that is still valid, active and
 * registered, falling back to Default. The platform type decides whether the highlight is always
 * shown, shown only after key input, or the component is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Workout.Common;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using PeldaRia.UI.ListView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Navigation
{
    public class UINavigation : UIBehaviour
    {
        /// <summary>
        /// Invoked only when the selected GameObject differs from the last one handled, after
        /// Selected is updated and before the containers get their defocus and focus calls.
        /// </summary>
        public Action FocusChanged;
        /// <summary>
        /// When false, HackScrollView returns at once; nothing else reads this flag.
        /// </summary>
        public bool UseScrollViewHack = true;
        public bool AnimateTransition = true;
        public float AnimationDuration = 0.13f;
        /// <summary>
        /// Moves of this many units or more snap instead of animating, because the check is a
        /// strict less-than: 480 units animates, 500 snaps.
        /// </summary>
        public int MaxAnimatedDistance = 500;
        /// <summary>
        /// Added to the item position and subtracted from its size in HackScrollView, so with the
        /// defaults an item at (100,200) of size (50,30) scrolls to a rect at (90,190) of size
        /// (70,50), which is 10 units of margin on every side.
        /// </summary>
        public Vector2 ListLeftUpOverScroll = DefaultScrollViewNavigationLeftUpOverScroll;
        public Vector2 ListRightDownOverScroll = DefaultScrollViewNavigationRightDownOverScroll;

        /// <summary>
        /// Gives the highlight container for a node relative to this transform; FocusChange hides
        /// every cached container before showing the one for the new selection.
        /// </summary>
        private readonly UINavigationContainerCache containerCache = new UINavigationContainerCache();

        /// <summary>
        /// Keys are UIRect and values are Node, kept in insertion order; Add returns the existing
        /// node for a rect that is already present, so each rect has at most one node.
        /// </summary>
        public readonly OrderedDictionary Map = new OrderedDictionary();

        /// <summary>
        /// Empty until UpdateTopology runs, and while it is empty Tab input does nothing.
        /// </summary>
        private List<Node> tabMap = new List<Node>();
        /// <summary>
        /// isActiveInternal is the runtime on/off state that input flips, and active is the outside
        /// switch; while active is false, the internal state cannot be turned on.
        /// </summary>
        private bool isActiveInternal = true;
        private bool active = true;
        /// <summary>
        /// The container last shown; UpdatePositionAndSize uses it as the starting geometry when
        /// the highlight moves to a different container.
        /// </summary>
        private UINavigationContainer currentContainer;
        /// <summary>
        /// Compared against each frame's EventSystem selection to detect a change, and non-null
        /// here is what lets a click sound play, so the first selection is silent.
        /// </summary>
        private GameObject selectedGameObject;
        /// <summary>
        /// Static, so every UINavigation instance shares it: a screen change is detected against
        /// whichever instance stored a screen last.
        /// </summary>
        private static BaseScreen currentScreen;
        /// <summary>
        /// ReEnable sets this to negative infinity so that the next real position always differs
        /// and forces a refresh.
        /// </summary>
        private Vector2 lastPosition;
        /// <summary>
        /// A nonzero value is written into the container's local z after each reposition.
        /// </summary>
        public float PositionZ;
        private SoundsController soundsController;
        /// <summary>
        /// Most recent node last, with each node at most once because HistoryPush removes it before
        /// adding it.
        /// </summary>
        private readonly List<Node> history = new List<Node>();
        public static readonly Color DefaultBaseColor = Colors.Blue;
        private BaseScreen screen;
        private static readonly Vector2 DefaultScrollViewNavigationLeftUpOverScroll = new Vector2(-10, -10);
        private static readonly Vector2 DefaultScrollViewNavigationRightDownOverScroll = new Vector2(10, 10);

        /// <summary>
        /// Reading prunes stale entries from the history; writing moves the node to the end, and
        /// the previous node stays second to last for PreviousSelected.
        /// </summary>
        public Node Selected
        {
            get => HistoryLast();
            private set => HistoryPush(value);
        }

        /// <summary>
        /// Returned by Selected when the history holds no usable node; ReEnable also falls back to
        /// it.
        /// </summary>
        public Node Default { get; set; }

        /// <summary>
        /// Awake acts on this value: Never disables the component, KeysOnly starts with the
        /// highlight off until key input, and Always keeps it on and re-enables it after a
        /// deselect.
        /// </summary>
        private static NavigationMode PlatformMode
        {
            get
            {
                switch (Platform.Type())
                {
                    case PlatformType.Desktop:
                        return NavigationMode.Never;

                    case PlatformType.Mobile:
                        return NavigationMode.Always;

                    default:
                        return NavigationMode.KeysOnly;
                }
            }
        }

        public bool Active
        {
            get => active;
            // Only a real change is applied, and it is copied straight to ActiveInternal, so
            // setting Active to true also turns navigation on immediately.
            set
            {
                if (active == value)
                {
                    return;
                }

                active = value;
                ActiveInternal = active;
            }
        }

        public bool ActiveInternal
        {
            get => isActiveInternal;
            // Turning on is ignored while Active is false. Node Enable flags change only on a real
            // change, but the selected container is toggled on every assignment, even a repeated
            // value.
            private set
            {
                if (!Active && value)
                {
                    return; // disabled, don't touch
                }

                if (isActiveInternal != value)
                {
                    isActiveInternal = value;

                    foreach (DictionaryEntry pair in Map)
                    {
                        ((Node)pair.Value).Enable = value;
                    }
                }

                ToggleCurrentContainer(value);
            }
        }

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private enum NavigationMode
        {
            Always,
            KeysOnly,
            Never
        }

        /// <summary>
        /// A null selectable returns null. For a rect that is already registered, the stored node
        /// is returned and this call's type, tab flag, color and preset are ignored. A new node's
        /// container starts inactive and gets InitSubItems.
        /// </summary>
        public Node Add(Selectable selectable, string type = null, bool tabNavigation = true, Color? baseColor = null, Node.ModePreset modePreset = null)
        {
            if (selectable == null)
            {
                return null;
            }

            var rect = selectable.GetComponent<UIRect>();

            if (Map.Contains(rect))
            {
                return (Node)Map[rect];
            }

            var node = new Node(this, selectable, type, tabNavigation, baseColor, modePreset);
            Map.Add(rect, node);

            UINavigationContainer container = GetContainer(node);
            if (container != null)
            {
                container.Active = false;
                container.InitSubItems(node);
            }

            return node;
        }

        /// <summary>
        /// Clears only Map; the history and tabMap keep their nodes until they are pruned or
        /// UpdateTopology runs again.
        /// </summary>
        public void Clear()
        {
            Map.Clear();
        }

        /// <summary>
        /// Navigation is a struct, so it must be copied, changed and assigned back for the new mode
        /// to reach the selectable.
        /// </summary>
        public static void SetNavigation(Selectable selectable, UnityEngine.UI.Navigation.Mode mode)
        {
            UnityEngine.UI.Navigation navigation = selectable.navigation;
            navigation.mode = mode;
            selectable.navigation = navigation;
        }

        protected override void Awake()
        {
            base.Awake();

            // The same SoundsController is handed to UitkNavigation so both navigation systems
            // play clicks through it.
            soundsController = FindFirstObjectByType<SoundsController>();
            UitkNavigation.SoundsController = soundsController;

            switch (PlatformMode)
            {
                // Always needs no case because ActiveInternal already starts true.
                case NavigationMode.KeysOnly:
                    ActiveInternal = false;
                    break;

                case NavigationMode.Never:
                    enabled = false;
                    ActiveInternal = false;
                    break;
            }
        }

        /// <summary>
        /// Call after registering nodes. List.Sort is not stable, so nodes with equal Index can
        /// come out in any order. If neither the history nor Default gives a valid node, navigation
        /// is switched off.
        /// </summary>
        public void UpdateTopology()
        {
            var nodes = new List<Node>();
            foreach (DictionaryEntry item in Map)
            {
                var node = (Node)item.Value;
                nodes.Add(node);
            }

            tabMap = nodes
                .Where(node => node.TabNavigation)
                .ToList();
            tabMap.Sort((a, b) => a.Index.CompareTo(b.Index));

            if (IsValid(Selected))
            {
                UINavigationContainer container = GetContainer(Selected);
                if (container != null)
                {
                    container.SetBordersWithRadius();
                }
            }
            else
            {
                Log.Warn("Navigation: no default node set");
                ActiveInternal = false;
            }
        }

        /// <summary>
        /// Deselect runs first, which defocuses the old container, clears the history and leaves
        /// ActiveInternal off; Select does not turn ActiveInternal back on. The node then becomes
        /// the only history entry, and its container is focused and placed.
        /// </summary>
        public void Select(Node node)
        {
            Deselect();

            node.Selectable.Select();
            Selected = node;
            currentContainer = GetContainer(node);
            if (currentContainer == null)
            {
                return;
            }

            currentContainer.Active = true;
            currentContainer.OnFocus(node);
            UpdatePositionAndSize(currentContainer);
        }

        /// <summary>
        /// Wraps around the Index order: with 3 tab items and the selection at index 2, the next is
        /// (2+1)%3 = 0. A selection that is not in tabMap gives IndexOf -1, which leads to item 0.
        /// </summary>
        private Node GetNextTabItem()
        {
            if (tabMap.Count == 0)
            {
                return null;
            }

            if (Selected?.Rect is UIDropdownItem { ActiveInHierarchy: true })
            {
                return Selected; // Force reselection to update focus visuals
            }

            int selectedIndex = tabMap.IndexOf(Selected);
            int newIndex = (selectedIndex + 1) % tabMap.Count;

            return tabMap[newIndex];
        }

        public void RefreshSelectionContainer()
        {
            UpdatePositionAndSize(currentContainer);
        }

        [CanBeNull]
        private UINavigationContainer GetContainer(Node node)
        {
            if (!IsValid(node))
            {
                return null;
            }

            return containerCache.GetContainer(node, transform);
        }

        /// <summary>
        /// The local variable hides the field on purpose of lookup: the selected node's container
        /// is used, not the last shown one. OnDefocus is called only when an active container is
        /// being turned off.
        /// </summary>
        private void ToggleCurrentContainer(bool enable)
        {
            UINavigationContainer currentContainer = Selected ? GetContainer(Selected) : null;
            if (currentContainer)
            {
                if (!enable && currentContainer.Active)
                {
                    currentContainer.OnDefocus(Selected);
                }

                currentContainer.Active = enable;
            }
        }

        /// <summary>
        /// An unregistered rect is registered here with default settings, which include tab
        /// navigation, so pointer-selected items join Map.
        /// </summary>
        private Node GetNode(UIRect rect)
        {
            if (rect == null)
            {
                return null;
            }

            if (!Map.Contains(rect))
            {
                Add(rect.GetComponent<Selectable>(), null);
            }

            return (Node)Map[rect];
        }

        /// <summary>
        /// With the history cleared, Selected falls back to Default.
        /// </summary>
        public void Deselect()
        {
            UINavigationContainer container = GetContainer(Selected);
            if (container != null)
            {
                container.OnDefocus(Selected);
            }

            history.Clear();
            ActiveInternal = false;
            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>
        /// The order matters: mouse input is handled before the selection is read, so a click or
        /// scroll switches navigation off this frame and HandleDeselect then stops the update
        /// (except on Always platforms). When the screen is missing or covered, only the container
        /// is hidden.
        /// </summary>
        protected void Update()
        {
            if (!Selected)
            {
                return;
            }

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return;
            }

            BaseScreen scr = GetScreen();
            if (scr == null || !scr.IsOnTop)
            {
                ToggleCurrentContainer(false);
                return;
            }

            HandleScreenChanged(scr);
            HandleMouseInteractions(eventSystem);

            GameObject rawSelected = GetSelectedFromEventSystem(eventSystem);
            if (HandleDeselect(eventSystem, ref rawSelected))
            {
                return;
            }

            if (rawSelected == null)
            {
                return;
            }

            if (!TryGetSelectedPosition(rawSelected, scr, out Vector2 position))
            {
                return;
            }

            HandleSelectedChanged(rawSelected, position);
        }

        private void HandleScreenChanged(BaseScreen scr)
        {
            if (scr != currentScreen)
            {
                currentScreen = scr;
                ScreenChanged();
            }
        }

        /// <summary>
        /// Restores the EventSystem selection when a new screen comes on top. The highlight stays
        /// on only on Always platforms or when keyboard navigation is already engaged.
        /// </summary>
        private void ScreenChanged()
        {
            if (!IsValid(Selected))
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(Selected.Selectable.gameObject);
            ActiveInternal = PlatformMode == NavigationMode.Always || UitkNavigation.KeyboardNavigationEngaged;

            if (PlatformMode == NavigationMode.Always)
            {
                UINavigationContainer container = GetContainer(Selected);
                if (container != null)
                {
                    container.Active = true;
                }
            }
        }

        /// <summary>
        /// Tab only sets the EventSystem selection; the highlight moves on the next Update, when
        /// HandleSelectedChanged sees the new object.
        /// </summary>
        private void HandleTabInput()
        {
            EventSystem eventSystem = EventSystem.current;
            Node next = GetNextTabItem();
            if (!eventSystem || next == null)
            {
                return;
            }

            // Enable navigation mode
            UitkNavigation.KeyboardNavigationEngaged = true;
            ActiveInternal = true;
            eventSystem.SetSelectedGameObject(next.Rect.gameObject);
        }

        /// <summary>
        /// Keyboard engagement is always marked globally, but only a KeysOnly platform with
        /// navigation off is switched on here, refocusing the current container without moving the
        /// selection.
        /// </summary>
        private void HandleNavigationActivation()
        {
            UitkNavigation.KeyboardNavigationEngaged = true;

            if (PlatformMode != NavigationMode.KeysOnly || ActiveInternal)
            {
                return;
            }

            ActiveInternal = true;
            if (IsValid(Selected))
            {
                UINavigationContainer container = GetContainer(Selected);
                container?.OnFocus(Selected);
            }
        }

        private void HandleMouseInteractions(EventSystem eventSystem)
        {
            // Turn OFF navigation mode when mouse is clicked or scrolled
            Vector2 scrollDelta = Mouse.current?.scroll.ReadValue() ?? Vector2.zero;

            if (Pointer.current?.press?.isPressed == true || scrollDelta != Vector2.zero)
            {
                UitkNavigation.KeyboardNavigationEngaged = false;
                ActiveInternal = false;
                if (eventSystem.currentSelectedGameObject != null)
                {
                    var uiRect = eventSystem.currentSelectedGameObject.GetComponent<UIRect>();
                    // The EventSystem's current object becomes Selected, so the history follows
                    // what the pointer selected even while the highlight is hidden.
                    Selected = GetNode(uiRect);
                }
            }
        }

        /// <summary>
        /// When the EventSystem has no selection or its object is inactive, Selected is put back so
        /// that focus is not lost when items are hidden.
        /// </summary>
        private GameObject GetSelectedFromEventSystem(EventSystem eventSystem)
        {
            GameObject currentSelectedGameObject = eventSystem.currentSelectedGameObject;

            if (currentSelectedGameObject == null || !currentSelectedGameObject.activeInHierarchy)
            {
                if (IsValid(Selected))
                {
                    eventSystem.SetSelectedGameObject(Selected.Selectable.gameObject);
                    currentSelectedGameObject = eventSystem.currentSelectedGameObject;
                }
            }

            return currentSelectedGameObject;
        }

        /// <summary>
        /// Returning true stops this frame's update. An active navigation with a non-null selection
        /// continues. Otherwise only Always platforms continue, after ReEnable restores a
        /// selection, which is then read back into the ref argument.
        /// </summary>
        private bool HandleDeselect(EventSystem eventSystem, ref GameObject currentSelectedGameObject)
        {
            if (ActiveInternal)
            {
                if (currentSelectedGameObject != null || currentSelectedGameObject is not null)
                {
                    return false;
                }
            }

            if (PlatformMode == NavigationMode.Always)
            {
                ReEnable();
                currentSelectedGameObject = eventSystem.currentSelectedGameObject;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The position is relative to the screen, and a successful lookup is what switches
        /// navigation back on for the frame. On failure the output is InactivePosition.
        /// </summary>
        private bool TryGetSelectedPosition(GameObject selected, UIRect scr, out Vector2 position)
        {
            var rect = selected.GetComponent<UIRect>();
            if (rect && rect.TryGetPositionInParent(scr, out position))
            {
                ActiveInternal = true;
                return true;
            }

            position = UIRect.InactivePosition;
            return false;
        }

        private void HandleSelectedChanged(GameObject selected, Vector2 position)
        {
            if (selectedGameObject != null && selected != selectedGameObject)
            {
                soundsController.PlayClick();
            }

            bool selectionChanged = selected != selectedGameObject;
            // A resize alone also counts: if the target item's rect no longer matches the
            // container size, the container is refreshed even when the selection and position are
            // the same.
            bool needsUpdate = selectionChanged
                               || position != lastPosition
                               || (currentContainer != null && GetTargetSize(currentContainer) != currentContainer.Size);

            if (needsUpdate)
            {
                lastPosition = position;
                selectedGameObject = selected;
                Selected = GetNode(selected.GetComponent<UIRect>());

                if (selected.TryGetComponent(out UIRect rect))
                {
                    // Each scroll view around the item is asked to show it, outermost first.
                    List<UIScrollView> scrollViews = GetComponentsInAncestors<UIScrollView>(selected.transform);
                    foreach (UIScrollView scrollView in scrollViews)
                    {
                        scrollView.EnsureVisible(rect);
                    }
                }

                if (selectionChanged)
                {
                    FocusChanged?.Invoke();

                    // Read after Selected was pushed, so the second-to-last history entry is the
                    // node being left.
                    Node previousNode = PreviousSelected();
                    if (previousNode != null)
                    {
                        UINavigationContainer previousContainer = GetContainer(previousNode);
                        if (previousContainer != null)
                        {
                            previousContainer.OnDefocus(previousNode);
                        }
                    }

                    if (IsValid(Selected))
                    {
                        UINavigationContainer container = GetContainer(Selected);
                        if (container != null)
                        {
                            container.OnFocus(Selected);
                        }
                    }
                }

                FocusChange();
            }

            // Runs on every frame that gets this far, not only on a change, so the hover color is
            // reasserted while navigation is active.
            if (IsValid(Selected)
                && Selected.Selectable.TryGetComponent(out SimpleButtonHoverColors simpleButtonHoverColors)
                && ActiveInternal)
            {
                simpleButtonHoverColors.HoverChanged(true);
            }
        }

        /// <summary>
        /// Recurses to the top first, then adds the nearest T found from each level
        /// (GetComponentInParent includes the transform itself), skipping duplicates. For an item
        /// inside ScrollA inside ScrollB the result is [ScrollB, ScrollA]. The root alone gives an
        /// empty list.
        /// </summary>
        private static List<T> GetComponentsInAncestors<T>(Transform t) where T : Component
        {
            if (t.parent == null)
            {
                return new List<T>();
            }

            List<T> list = GetComponentsInAncestors<T>(t.parent);
            var component = t.GetComponentInParent<T>();
            if (component != null && !list.Contains(component))
            {
                list.Add(component);
            }

            return list;
        }

        /// <summary>
        /// Scrolls the nearest scroll view so the selected item, or the list view item that
        /// contains it, comes into view with the over-scroll margins added.
        /// </summary>
        public void HackScrollView()
        {
            if (!UseScrollViewHack)
            {
                return;
            }

            UIRect item = Selected.Rect;
            if (item == null)
            {
                return;
            }

            var scrollView = item.GetComponentInParent<UIScrollView>();
            if (scrollView != null)
            {
                var listViewItem = item.GetComponentInParent<UIListViewItem>();
                UIRect rect = listViewItem != null ? listViewItem : item;

                if (rect.TryGetPositionInParent(scrollView.Content, out Vector2 itemPosition))
                {
                    var targetRect = new Rect(itemPosition + ListLeftUpOverScroll,
                        rect.Size - ListLeftUpOverScroll + ListRightDownOverScroll);
                    scrollView.ScrollTo(targetRect, false);
                }
            }
        }

        /// <summary>
        /// Prefers the current selection's object and uses Default's only when there is none. The
        /// negative-infinity position makes the next HandleSelectedChanged see a move and redo the
        /// layout.
        /// </summary>
        private void ReEnable()
        {
            GameObject selected = Default.Rect.gameObject;

            if (Selected != null && Selected.Rect.gameObject != null)
            {
                selected = Selected.Rect.gameObject;
            }

            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(selected);
            }

            ActiveInternal = true;
            lastPosition = Vector2.negativeInfinity;
        }

        /// <summary>
        /// Widens the target rect by the screen's offsets: an item at y 300 with height 80, a top
        /// offset of 40 and a bottom offset of 20 gives a rect at y 260 with height 140.
        /// </summary>
        private void HandleWorkoutScreenScroll(BaseWorkoutScreen workoutScreen)
        {
            UIRect item = Selected?.Rect;
            UIScrollView scrollView = workoutScreen.GetMainScrollView();

            if (item != null && scrollView != null &&
                item.TryGetPositionInParent(scrollView.Content, out Vector2 itemPosition))
            {
                var targetRect = new Rect(
                    itemPosition.x,
                    itemPosition.y - workoutScreen.VerticallScrollOffsetTop,
                    item.Width,
                    item.Height + workoutScreen.VerticallScrollOffsetTop +
                    workoutScreen.VerticallScrollOffsetBottom
                );
                scrollView.ScrollTo(targetRect, false);
            }
        }

        /// <summary>
        /// Hides every cached container, then shows and places only the selected node's container.
        /// With no selected object, the last shown container is turned off instead.
        /// </summary>
        private void FocusChange()
        {
            var workoutScreen = GetComponentInParent<BaseWorkoutScreen>();

            if (workoutScreen != null)
            {
                HandleWorkoutScreenScroll(workoutScreen);
            }

            containerCache.HideCachedContainers();

            if (selectedGameObject)
            {
                UINavigationContainer container = GetContainer(Selected);
                if (!container)
                {
                    return;
                }

                // The container becomes visible only while navigation is active; otherwise it is
                // laid out but stays hidden.
                container.Active = ActiveInternal;
                container.NeedsLayoutChildren = true;

                Transform itemTransform = GetItemRoot(Selected.Rect.transform);
                if (itemTransform)
                {
                    // Make sure the highlight container appears over the selected item root
                    int itemIndex = itemTransform.GetSiblingIndex();
                    int containerIndex = container.transform.GetSiblingIndex();
                    // Later siblings draw on top. With the item root at index 3 and the container
                    // at 1, the container moves to 4, which puts it just after the item.
                    if (itemIndex > containerIndex)
                    {
                        container.transform.SetSiblingIndex(itemIndex + 1);
                    }
                }

                // A container that returns false from BeforeContainerMove keeps its place, and no
                // scrolling happens.
                if (container.BeforeContainerMove(Selected))
                {
                    ScrollInScrollableView();
                    UpdatePositionAndSize(container);
                }

                currentContainer = container;
            }
            else
            {
                if (currentContainer)
                {
                    currentContainer.Active = false;
                }
            }
        }

        /// <summary>
        /// A list view item is handled by its list view only; the scroll view path is tried only
        /// for other items.
        /// </summary>
        private void ScrollInScrollableView()
        {
            if (Selected.Rect == null)
            {
                return;
            }

            if (TryUpdateListView())
            {
                return;
            }

            TryUpdateScrollView();
        }

        /// <summary>
        /// Returns true whenever the item belongs to a list view, even if no path is found, so the
        /// scroll view path is not tried for it. An item that is already visible causes no scroll.
        /// </summary>
        private bool TryUpdateListView()
        {
            if (Selected.Rect is not UIListViewItem listViewItem)
            {
                return false;
            }

            var listView = Selected.Rect.GetComponentInParent<UIListView>();
            if (listView == null)
            {
                return false;
            }

            if (listView.VisibleItems.Contains(listViewItem))
            {
                return true;
            }

            ListViewPath path = listView.GetPath(listViewItem);
            if (path != ListViewPath.MinValue)
            {
                listView.ScrollToPath(path, 0.5f, false);
            }

            return true;
        }

        /// <summary>
        /// Returns without scrolling when the item is active in the hierarchy, so only an inactive
        /// item is scrolled to.
        /// </summary>
        private void TryUpdateScrollView()
        {
            var scrollView = Selected.Rect.GetComponentInParent<UIScrollView>();

            if (scrollView != null)
            {
                if (Selected.Rect.ActiveInHierarchy)
                {
                    return;
                }

                if (Selected.Rect.TryGetPositionInParent(scrollView.Content, out Vector2 itemPosition))
                {
                    scrollView.ScrollTo(new Rect(itemPosition, Selected.Rect.Size), false);
                }
            }
        }

        /// <summary>
        /// Uses the target's local rect size, without scale, and gives zero when nothing is
        /// targeted.
        /// </summary>
        private static Vector2 GetTargetSize(UINavigationContainer container)
        {
            UIRect targetUIItem = container.TargetUIItem();
            if (targetUIItem == null)
            {
                return default;
            }

            Rect rect = targetUIItem.RectTransform.rect;
            return new Vector2(rect.width, rect.height);
        }

        /// <summary>
        /// Animates only when animation is enabled in both places, a container was shown before,
        /// the move is shorter than MaxAnimatedDistance and no animation is running; otherwise it
        /// stops any animation and snaps. Switching containers copies the old one's geometry first,
        /// so the highlight slides from where it was.
        /// </summary>
        private void UpdatePositionAndSize(UINavigationContainer container)
        {
            if (container == null)
            {
                return;
            }

            UIRect targetUIItem = container.TargetUIItem();

            BaseScreen screen = GetScreen();
            Vector2 targetSize = GetTargetSize(container);
            Vector2 targetPosition = container.GetTargetUIPosition(screen);
            // Without a target, the container keeps its current scale.
            Vector3 targetScale = targetUIItem != null ? targetUIItem.GetScaleInParent(screen) : container.Scale;

            if (AnimateTransition && container.Animate && currentContainer &&
                Vector2.Distance(targetPosition, container.Position) < MaxAnimatedDistance &&
                !container.IsAnimating)
            {
                if (currentContainer && currentContainer != container)
                {
                    container.Position = currentContainer.Position;
                    container.Size = currentContainer.Size;
                    container.Scale = currentContainer.Scale;
                }

                container.SetPositionAnimated(targetPosition, AnimationDuration);
                container.SetSizeAnimated(targetSize, AnimationDuration);
                container.SetScaleAnimated(targetScale, AnimationDuration);
            }
            else
            {
                container.StopAllAnimations();
                container.Position = targetPosition;
                container.Size = targetSize;
                container.Scale = targetScale;
            }

            container.SetBordersWithRadius();
            container.NeedsLayoutChildren = true;
            container.LayoutChildrenIfNeeded();

            if (PositionZ != 0)
            {
                // this is needed to resolve z-order fighting
                Transform tr = container.transform;
                Vector3 pos = tr.localPosition;
                pos.z = PositionZ;
                tr.localPosition = pos;
            }
        }

        /// <summary>
        /// Walks up until the parent holds a BaseScreen and returns that screen's child containing
        /// the item; an item placed directly under the screen returns itself. After 10 steps it
        /// logs a warning and returns null.
        /// </summary>
        private static Transform GetItemRoot(Transform item)
        {
            Transform rootTransform = item;
            if (rootTransform == null)
            {
                return null;
            }

            if (rootTransform.parent == null)
            {
                return rootTransform;
            }

            const int maxIterations = 10;
            int remainingIterations = maxIterations;

            while (!rootTransform.parent.GetComponent<BaseScreen>())
            {
                if (remainingIterations-- > 0 && rootTransform)
                {
                    rootTransform = rootTransform.parent;
                    continue;
                }

                Log.Warn("navigation: no root item found");
                return null;
            }

            return rootTransform;
        }

        /// <summary>
        /// On Always platforms the highlight is restored at once. The input subscriptions here are
        /// undone in OnDisable, so a disabled component gets no Tab or trigger events.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (IsValid(Selected))
            {
                UINavigationContainer container = GetContainer(Selected);
                if (container && PlatformMode == NavigationMode.Always)
                {
                    container.Active = true;
                    currentContainer = container;
                    RefreshSelectionContainer();
                }
            }

            InputController.Instance.NavigationTrigger += HandleNavigationActivation;
            InputController.Instance.Tab += HandleTabInput;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (IsValid(Selected))
            {
                UINavigationContainer container = GetContainer(Selected);
                if (container)
                {
                    container.Active = false;
                }
            }

            InputController.Instance.NavigationTrigger -= HandleNavigationActivation;
            InputController.Instance.Tab -= HandleTabInput;
        }

        /// <summary>
        /// Example: [A,B,C] with B pushed becomes [A,C,B].
        /// </summary>
        private void HistoryPush(Node node)
        {
            history.Remove(node);
            history.Add(node);
        }

        /// <summary>
        /// Drops entries from the end until one is valid, active in the hierarchy and still in Map,
        /// so reading Selected changes the history. For [A,B] with B destroyed, B is removed and A
        /// returned; an empty history gives Default, which may be null.
        /// </summary>
        private Node HistoryLast()
        {
            while (history.Any())
            {
                Node node = history.Last();
                if (IsValid(node) && node.Rect.gameObject.activeInHierarchy && Map.Contains(node.Rect))
                {
                    return node;
                }

                if (history.Count == 0)
                {
                    break; // Prevent potential infinite loop if list is empty
                }

                history.RemoveAt(history.Count - 1);
            }

            return Default;
        }

        /// <summary>
        /// Null when fewer than two entries exist.
        /// </summary>
        private Node PreviousSelected()
        {
            if (history.Count <= 1)
            {
                return null;
            }

            return history[^2];
        }

        /// <summary>
        /// Also finds inactive parents. The first non-null result is cached and never looked up
        /// again.
        /// </summary>
        public BaseScreen GetScreen()
        {
            return screen ?? (screen = gameObject.GetComponentInParent<BaseScreen>(true));
        }

        private bool IsValid(Node node)
        {
            return node != null && !node.IsDestroyed();
        }
    }
}
