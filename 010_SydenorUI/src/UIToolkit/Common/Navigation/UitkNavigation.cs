/*
 * Drives directional (keyboard, gamepad or remote) focus movement across one UI Toolkit screen,
 * moving a highlight rectangle with the focus. Elements become reachable once ScanHierarchy or the
 * setup context registers them, and per-element direction rules live in NavMap entries built
 * through SetNavInstruction. Assigning the static ActiveNavigation notifies every live instance,
 * so only the selected one is enabled and the others blur their focus. A move event goes from
 * OnNavigationMove to TryToNavigateTo, which tries each priority group in turn; PickBestTarget
 * scores candidates geometrically, and Focus moves focus and the highlight and scrolls enclosing
 * ScrollViews. TearDown undoes the constructor's subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Navigation
{
    public class UitkNavigation
    {
        /// <summary>
        /// Ordered list of priority groups: the outer array is tried first to last, and elements
        /// within one group compete geometrically. The default value has null Groups and counts as
        /// empty.
        /// </summary>
        public readonly struct NavTarget
        {
            /// <summary>
            /// Built from a null element, so Groups is a zero-length array rather than null.
            /// </summary>
            public static NavTarget Empty => new(target: (VisualElement)null);

            /// <summary>
            /// Each inner array is one priority group, and empty groups are never stored. For
            /// example, Priorities(a, b) yields [[a], [b]], while OneOf(a, b) yields [[a, b]].
            /// </summary>
            public readonly VisualElement[][] Groups;
            public bool IsEmpty => Groups == null || Groups.Length == 0;

            /// <summary>
            /// Flattens all groups into one list in priority order, returning an empty list when
            /// Groups is null.
            /// </summary>
            public IReadOnlyList<VisualElement> AllTargets =>
                Groups?.SelectMany(static x => x).ToList() ?? new List<VisualElement>();

            public static implicit operator NavTarget(VisualElement ve) => new(ve);
            public static implicit operator NavTarget(UitkTemplateScript tms) => new(tms?.Root);
            public static implicit operator NavTarget(List<VisualElement> options) => new(options.ToArray());
            public static implicit operator NavTarget(VisualElement[] options) => new(options);

            /// <summary>
            /// A null element gives no groups, so IsEmpty is true and the target is skipped during
            /// navigation.
            /// </summary>
            public NavTarget(VisualElement target) =>
                Groups = target == null ? Array.Empty<VisualElement[]>() : new[] { new[] { target } };

            public NavTarget(UitkTemplateScript target) =>
                Groups = target == null ? Array.Empty<VisualElement[]>() : new[] { new[] { target.Root } };

            /// <summary>
            /// Null entries are dropped. If nothing remains, there are no groups at all rather than
            /// one empty group.
            /// </summary>
            private NavTarget(VisualElement[] targets) {
                var array = targets?.Where(static x => x != null).ToArray() ?? Array.Empty<VisualElement>();
                Groups = array.Length == 0 ? Array.Empty<VisualElement[]>() : new[] { array };
            }

            /// <summary>
            /// Concatenates the groups of each non-empty argument in argument order, keeping each
            /// one as a separate priority level.
            /// </summary>
            private NavTarget(params NavTarget[] groups) =>
                Groups = groups?.Where(static x => !x.IsEmpty).SelectMany(static x => x.Groups).ToArray() ??
                         Array.Empty<VisualElement[]>();

            /// <summary>
            /// Picks the best candidate from the provided options
            /// </summary>
            /// <param name="targets">NavTarget targets to choose from, only one of them must be defined and prioritized</param>
            /// <returns>NavTarget that's the best (closest element) out of all provided elements of the options</returns>
            public static NavTarget OneOf(params NavTarget[] targets) =>
                new(targets.SelectMany(static x => x.AllTargets).ToArray());

            /// <summary>
            /// Defines an explicit priority for a group of nav targets, will pick the first fit group
            /// </summary>
            /// <param name="targets">Targets to choose from, from highest to lowest priority</param>
            /// <returns>NavTarget with an explicit priority of targets, from left to right</returns>
            public static NavTarget Priorities(params NavTarget[] targets) => new(targets);

            /// <summary>
            /// Empty operands are absorbed. For example, with this = [[a]] and target = [[b]],
            /// Prepend gives [[b],[a]] and Append gives [[a],[b]].
            /// </summary>
            public NavTarget Prepend(NavTarget target) => target.IsEmpty ? this : IsEmpty ? target : Priorities(target, this);
            public NavTarget Append(NavTarget target) =>  target.IsEmpty ? this : IsEmpty ? target : Priorities(this, target);
        }

        /// <summary>
        /// Holds one NavTarget per cardinal direction for a single origin element. Unset slots keep
        /// the default struct, which reads as empty.
        /// </summary>
        private class NavMap
        {
            private readonly NavTarget[] directedInstructions = new NavTarget[4];

            /// <summary>
            /// Only the four cardinal directions have slots. Next, Previous and None throw here, so
            /// callers must map or filter them before calling Get or Set.
            /// </summary>
            private int Index(NavigationMoveEvent.Direction direction) {
                return direction switch {
                    NavigationMoveEvent.Direction.Up => 0,
                    NavigationMoveEvent.Direction.Down => 1,
                    NavigationMoveEvent.Direction.Left => 2,
                    NavigationMoveEvent.Direction.Right => 3,
                    _ => throw new ArgumentException($"Unsupported navigation direction {direction:G}", nameof(direction))
                };
            }

            public NavTarget Get(NavigationMoveEvent.Direction direction) => directedInstructions[Index(direction)];

            public void Set(NavigationMoveEvent.Direction direction, NavTarget navDirection) =>
                directedInstructions[Index(direction)] = navDirection;
        }

        /// <summary>
        /// Shared by all instances and may be null. A click sound plays only after a successful
        /// move.
        /// </summary>
        public static SoundsController SoundsController { get; set; }

        /// <summary>
        /// Shared flag: input from any instance's handlers turns it on or off for all of them, and
        /// it decides whether the highlight shows outside tvOS.
        /// </summary>
        public static bool KeyboardNavigationEngaged { get; set; }

        private const float DefaultAutoscrollMargin = 120f;

        public const string DisallowHierarchyDiscoveryUssClassName = "disallow-hierarchy-discovery";
        public const string HandlesBackButtonUssClassName = "handles-back-button";

        private VisualElement root;
        private bool enabled;

        private static UitkNavigation activeNavigation;
        /// <summary>
        /// Every constructed instance subscribes here, and TearDown removes the subscription. The
        /// ActiveNavigation setter raises it on each assignment, even when the value is unchanged.
        /// </summary>
        private static Action<UitkNavigation> activeNavigationSwitched;

        public static UitkNavigation ActiveNavigation {
            get => activeNavigation;
            set {
                activeNavigation = value;
                activeNavigationSwitched?.Invoke(value);
            }
        }

        public NavigationHighlightRect Highlight { get; }

        public Action OnCancelPressed { get; set; }

        public NavTarget Default { get; set; }

        /// <summary>
        /// On tvOS the rectangle stays visible whenever this navigation is enabled. Elsewhere it
        /// appears only after navigation input has engaged it.
        /// </summary>
        private bool AlwaysShowNavigationRect => enabled && Platform.IsTvOs;
        private bool ShowNavigationRect => AlwaysShowNavigationRect || enabled && KeyboardNavigationEngaged;

        /// <summary>
        /// Direction rules keyed by origin element. An element without an entry cannot start a move
        /// unless its parent delegates focus and has an entry.
        /// </summary>
        private readonly Dictionary<VisualElement, NavMap> navMap = new();
        /// <summary>
        /// Registry of elements this navigation may focus. Focus and CanBeFocused ignore anything
        /// not in it.
        /// </summary>
        private readonly HashSet<VisualElement> handledElements = new();

        /// <summary>
        /// Passed to ScrollToWithMargin for every enclosing ScrollView when focus moves, with 120
        /// as the default on each side.
        /// </summary>
        public Vector2 VerticalAutoscrollMargins { get; set; } = new(DefaultAutoscrollMargin, DefaultAutoscrollMargin);
        public Vector2 HorizontalAutoscrollMargins { get; set; } = new(DefaultAutoscrollMargin, DefaultAutoscrollMargin);

        /// <summary>
        /// The instance starts disabled until ActiveNavigation selects it. The NavigationMoveEvent
        /// callback is attached later by ScanHierarchy, not here.
        /// </summary>
        public UitkNavigation(VisualElement screenRoot) {
            this.root = screenRoot;
            Highlight = new NavigationHighlightRect();
            screenRoot.Add(Highlight);

            InputController.Instance.Click += HideNavigation;
            InputController.Instance.Scroll += HideNavigation;
            InputController.Instance.NavigationTrigger += ShowNavigation;
            InputController.Instance.Cancel += OnCancel;

            activeNavigationSwitched += OnNavigationSwitch;
        }

        /// <summary>
        /// Hands out delegates that add to handledElements, to navMap and to Default, so setup code
        /// can configure this instance without direct access to its fields.
        /// </summary>
        public INavigationSetup GetSetup() {
            return new NavigationSetupContext(HandleElement, SetNavInstruction, x => { Default = x; });
        }

        /// <summary>
        /// Detaches the move callback from the old root only, so ScanHierarchy must run again to
        /// attach it to the new root.
        /// </summary>
        public void UpdateScreenRoot(VisualElement screenRoot) {
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            root = screenRoot;
            Highlight.RemoveFromHierarchy();
            screenRoot?.Add(Highlight);
        }

        /// <summary>
        /// Pointer clicks and scrolls switch back to pointer mode. The rectangle stays visible only
        /// where it is always shown.
        /// </summary>
        private void HideNavigation() {
            KeyboardNavigationEngaged = false;
            Highlight.Visible = AlwaysShowNavigationRect;
        }

        /// <summary>
        /// Inactive instances still record the engaged flag. The refresh runs only on the first
        /// trigger while the rectangle is hidden.
        /// </summary>
        private void ShowNavigation() {
            KeyboardNavigationEngaged = true;

            if (activeNavigation != this)
                return;

            if (Highlight.Visible) 
                return;

            Highlight.Visible = true;
            RefreshFocus();
        }

        public void OnCancel() {
            if (activeNavigation != this)
                return;
            
            // An element tagged with this class handles the back action itself, so the
            // screen-level cancel callback is suppressed while it is highlighted.
            if (Highlight?.Target?.ClassListContains(HandlesBackButtonUssClassName) ?? false)
                return;
            
            OnCancelPressed?.Invoke();
        }

        /// <summary>
        /// Reverses the constructor and ScanHierarchy: it unsubscribes from events, detaches the
        /// highlight and drops all registrations. The instance stays disabled afterwards.
        /// </summary>
        public void TearDown() {
            activeNavigationSwitched -= OnNavigationSwitch;
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            root = null;
            Highlight.Visible = false;
            Highlight.Target = null;
            Highlight.RemoveFromHierarchy();
            enabled = false;

            navMap.Clear();
            handledElements.Clear();

            InputController.Instance.Click -= HideNavigation;
            InputController.Instance.Scroll -= HideNavigation;
            InputController.Instance.NavigationTrigger -= ShowNavigation;
            InputController.Instance.Cancel -= OnCancel;
        }

        /// <summary>
        /// Focused default NavTarget for navigation
        /// Has no visual effect if this navigation is inactive
        /// </summary>
        public void FocusDefault() {
            if (!enabled) return;

            // With no origin, the first focusable element or descendant in priority order wins,
            // and geometry plays no part.
            var target = PickFirstTarget(Default, null);
            if (target == null) {
                Debug.LogWarning($"Couldn't select valid default target (root: {root?.PrintPath()})");
                return;
            }

            // The rectangle is forced on only if navigation is already engaged or always shown, so
            // a pointer user sees no highlight.
            Focus(target, ShowNavigationRect);
        }

        /// <summary>
        /// Refreshes the current focus, if nothing is focused - focuses the NavTarget
        /// </summary>
        public void RefreshOrFocusDefault() {
            if (Highlight.Target == null) FocusDefault();
            else RefreshFocus();
        }

        /// <summary>
        /// Set a target to be focused next
        /// </summary>
        /// <param name="forceActivate">Additionally activates the navigation highlight rect</param>
        public void Focus(VisualElement target, bool forceActivate = false) {
            if (!enabled) return;
            // Elements outside handledElements are ignored silently, and so is the NavTarget
            // overload when nothing in it qualifies.
            if (!handledElements.Contains(target)) return;

            target.Focus();
            Highlight.Target = target;
            // OR-assignment means these can only be switched on here, never off.
            KeyboardNavigationEngaged |= forceActivate;
            Highlight.Visible |= forceActivate;

            // Walks up through every ancestor, so nested ScrollViews each scroll the target into
            // view.
            for (var parent = target.parent; parent != null; parent = parent.parent) {
                if (parent is not ScrollView scrollView) continue;
                scrollView.ScrollToWithMargin(target, VerticalAutoscrollMargins, HorizontalAutoscrollMargins);
            }
        }

        /// <summary>
        /// Focuses the first of the targets that can take the focus, in their priority order.
        /// </summary>
        public void Focus(NavTarget target, bool forceActivate = false) {
            var first = PickFirstTarget(target, null);
            if (first != null) Focus(first, forceActivate);
        }

        /// <summary>
        /// Unlike TearDown, the highlight, Default and the instance subscriptions are kept, so a
        /// later ScanHierarchy can repopulate the same instance.
        /// </summary>
        public void Clear() {
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            navMap.Clear();
            handledElements.Clear();
        }

        /// <summary>
        /// Recursively registers every focusable descendant of setUpRoot, defaulting to the screen
        /// root. The starting element itself is never checked.
        /// </summary>
        public void ScanHierarchy(VisualElement setUpRoot = null) {
            setUpRoot ??= root;
            if (root == null)
                return;

            // The move callback is attached only when scanning from the screen root, so a partial
            // rescan of a subtree does not touch it.
            if (setUpRoot == root)
                root.RegisterCallback<NavigationMoveEvent>(OnNavigationMove);

            foreach (var child in setUpRoot.ChildrenList()) {
                // This class prunes the whole subtree, so neither the child nor any of its
                // descendants is registered.
                if (child.ClassListContains(DisallowHierarchyDiscoveryUssClassName))
                    continue;

                if (child.focusable)
                    HandleElement(child);

                // Recursion continues below focusable children too, so nested focusables are
                // registered.
                ScanHierarchy(child);
            }
        }

        private void HandleElement(VisualElement element) {
            handledElements.Add(element);
        }

        /// <summary>
        /// Creates the NavMap lazily. Setting the same element and direction again replaces the
        /// earlier NavTarget.
        /// </summary>
        private void SetNavInstruction(VisualElement element, NavigationMoveEvent.Direction direction, NavTarget instructions) {
            if (!navMap.TryGetValue(element, out var navInstructions)) {
                navInstructions = new NavMap();
                navMap.Add(element, navInstructions);
            }

            navInstructions.Set(direction, instructions);
        }

        /// <summary>
        /// With the target cleared, the next RefreshFocus falls back to Default unless some element
        /// still holds panel focus.
        /// </summary>
        public void Hide() {
            Highlight.Target = null;
            Highlight.Visible = false;
        }

        /// <summary>
        /// Runs on every subscribed instance, so exactly the selected one becomes enabled and the
        /// rest hide and blur.
        /// </summary>
        private void OnNavigationSwitch(UitkNavigation selected) {
            enabled = selected == this;
            Highlight.Visible = ShowNavigationRect;
            RefreshFocus();
        }

        private void RefreshFocus() {
            if (!enabled) {
                // A disabled instance gives up focus only if the focused element is one it
                // registered, leaving other screens' focus untouched.
                var focusedElem = root.panel?.focusController?.focusedElement as VisualElement;
                if (focusedElem is { } && handledElements.Contains(focusedElem) && focusedElem is not null)
                    focusedElem.Blur();

                Highlight.Visible = false;
                return;
            }

            // Fallback chain: the element that currently has panel focus, then the highlighted
            // element, then the first usable Default target. The result may still be null.
            var focused = root.panel?.focusController?.focusedElement as VisualElement;
            var target = focused;

            if (!CanBeFocused(target))
                target = Highlight.Target;

            if (!CanBeFocused(target))
                target = PickFirstTarget(Default, null);

            // Re-focusing is skipped only when the target is a TextField that already has focus.
            // Any other target gets Focus again.
            if (focused != target || target is not TextField) {
                if (target != null)
                    target.Focus();
            }

            Highlight.Target = target;
            // Outside the always-show case, the rectangle needs a target and either was already
            // visible or navigation is engaged.
            Highlight.Visible = AlwaysShowNavigationRect ||
                                ((Highlight.Visible || ShowNavigationRect) && target != null);
        }

        private void OnNavigationMove(NavigationMoveEvent e) {
            // The built-in UI Toolkit move handling is suppressed for every move event reaching
            // the root, so only this class moves focus.
            e.PreventDefault();
            e.StopPropagation();

            var element = e.target as VisualElement;
            
            // Debug info
            NavigationLastActionDebugInfo = $"* LAST NAVIGATION EVENT {e.direction} from element {element.name} [{element.GetType().Name}]\n";

            // The debug text is reset at the start of each move event and then extended along the
            // path below.
            if (!enabled || element == null || e.direction == NavigationMoveEvent.Direction.None)
                return;

            KeyboardNavigationEngaged = true;

            if (!navMap.TryGetValue(element, out var info)) {
                NavigationLastActionDebugInfo += "* No navigation map defined\n";
                
                // Focus may sit on an inner child of a focus-delegating element, so the parent's
                // map and bounds are used as the origin instead.
                if (element.parent != null && element.parent.delegatesFocus) {
                    element = element.parent;
                    if (navMap.TryGetValue(element, out info)) {
                        NavigationLastActionDebugInfo += $"* Navigation map found for delegating parent {element.name} [{element.GetType().Name}]\n";
                    }
                    else
                        return;
                } else
                    return;
            }

            // Tab-style Next and Previous reuse the Right and Left rules, because NavMap only
            // stores the four cardinal directions.
            var targetDirection = e.direction switch {
                NavigationMoveEvent.Direction.Next => NavigationMoveEvent.Direction.Right,
                NavigationMoveEvent.Direction.Previous => NavigationMoveEvent.Direction.Left,
                _ => e.direction
            };

            var drillDownOrder = info.Get(targetDirection);
            if (TryToNavigateTo(drillDownOrder, element, targetDirection))
                SoundsController?.PlayClick();
        }

        /// <summary>
        /// Groups are tried in priority order. A lower group is considered only when every higher
        /// group yields no candidate, and the first hit is focused with the rectangle forced on.
        /// </summary>
        private bool TryToNavigateTo(NavTarget targetDefinition, VisualElement origin, NavigationMoveEvent.Direction direction) {
            if (targetDefinition.IsEmpty) {
                NavigationLastActionDebugInfo += "* No target definition for the given direction\n";
                return false;
            }

            NavigationLastActionDebugInfo += $"* Target definition specifies {targetDefinition.Groups.Length} priority groups\n";

            for (var priority = 0; priority < targetDefinition.Groups.Length; priority++) {
                var group = targetDefinition.Groups[priority];
                NavigationLastActionDebugInfo += $"* Target group {priority} ({group.Length} elements)\n";
                
                var bestTarget = PickBestTarget(group, origin, direction);
                if (bestTarget != null) {
                    NavigationLastActionDebugInfo += $"  Target found {bestTarget.name} [{bestTarget.GetType().Name}]\n";
                    Focus(bestTarget, forceActivate: true);
                    return true;
                }
                else
                    NavigationLastActionDebugInfo += "  No suitable target found\n";
            }

            return false;
        }

        /// <summary>
        /// Returns the first element in group and element order that can be focused and is not
        /// origin. Each element is tried before its descendants, because FocusableChildren already
        /// lists it first.
        /// </summary>
        private VisualElement PickFirstTarget(NavTarget targetDefinition, VisualElement origin) {
            if (targetDefinition.IsEmpty)
                return null;

            foreach (var definition in targetDefinition.Groups) {
                foreach (var target in definition) {
                    // Check for child focusables first
                    var options = FocusableChildren(target, origin);
                    options.Prepend(target);
                    
                    var result = options.FirstOrDefault(x => CanBeFocused(x) && x != origin);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        /// <summary>
        /// A single focusable element is returned without any geometric check, even if it lies
        /// behind the origin. Otherwise every element is expanded into its focusable self and
        /// descendants and scored.
        /// </summary>
        private VisualElement PickBestTarget(VisualElement[] group, VisualElement origin, NavigationMoveEvent.Direction direction) {
            if (group == null || group.Length == 0)
                return null;
            
            if (group.Length == 1) {
                var target = group[0];
                if (CanBeFocused(target) && target != origin) {
                    NavigationLastActionDebugInfo += "  Single focusable element\n";
                    return target; // If only one target - no reason to drill deeper
                }

                // A single unfocusable element, such as a container, is searched through its
                // focusable descendants instead.
                return PickBestTarget(FocusableChildren(target, origin), origin, direction);
            }

            return PickBestTarget(group.SelectMany(x => FocusableChildren(x, origin)).ToList(), origin, direction);
        }

        /// <summary>
        /// Origin must be non-null. Each option is scored by how well the move direction points at
        /// it and how far its leading edge is.
        /// </summary>
        private VisualElement PickBestTarget(List<VisualElement> options, VisualElement origin, NavigationMoveEvent.Direction direction) {
            var originBounds = origin!.worldBound;
            var originPos = originBounds.center;
            
            if (options.Count == 0) {
                NavigationLastActionDebugInfo += "  No focusable element in group\n";
                return null;
            }

            // UI Toolkit's y axis grows downward, so Up maps to Vector2.down and Down to
            // Vector2.up.
            var geometricDirection = direction switch {
                NavigationMoveEvent.Direction.Up => Vector2.down,
                NavigationMoveEvent.Direction.Down => Vector2.up,
                NavigationMoveEvent.Direction.Left => Vector2.left,
                NavigationMoveEvent.Direction.Right => Vector2.right,
                _ => Vector2.down
            };

            // For horizontal moves, the aim point takes the origin's centre y clamped into the
            // option's vertical span, so an option level with the origin scores a perfect
            // horizontal vector. Vertical moves do the same on x.
            var targets = options
                .Select(x => {
                    var p = x.worldBound.center;
                    var px = p.x;
                    var py = p.y;
                    if (direction is NavigationMoveEvent.Direction.Left or NavigationMoveEvent.Direction.Right) {
                        var minY = x.worldBound.yMin;
                        var maxY = x.worldBound.yMax;

                        py = Mathf.Clamp(originPos.y, minY, maxY);
                    } else {
                        var minX = x.worldBound.xMin;
                        var maxX = x.worldBound.xMax;

                        px = Mathf.Clamp(originPos.x, minX, maxX);
                    }

                    return new Vector2(px, py);
                })
                .Select(x => (x - originPos).normalized)
                .ToList();
            
            var directionalFitness = targets.Select(x => Vector2.Dot(x, geometricDirection)).ToList();

            // Measured edge to edge along the move. For example, moving Down to an option with
            // yMin 300 from an origin with yMin 100 gives 200, and a target level with or behind
            // the origin gives zero or less.
            List<float> distances = direction switch {
                NavigationMoveEvent.Direction.Down => options.Select(x => x.worldBound.yMin - origin.worldBound.yMin).ToList(),
                NavigationMoveEvent.Direction.Up => options.Select(x => origin.worldBound.yMax - x.worldBound.yMax).ToList(),
                NavigationMoveEvent.Direction.Left => options.Select(x => origin.worldBound.xMax - x.worldBound.xMax).ToList(),
                _ => options.Select(x => x.worldBound.xMin - origin.worldBound.xMin).ToList()
            };

            // Every 400 units of distance lowers the score by 1: 100 gives 0.75 and 800 gives -1.
            var relDistances = distances.Select(x => 1 - x / 400f).ToList();

            // Distance must always be positive - no target is allowed on the other side
            var nonBackward = options.Select((x, i) => distances[i] > 0 && directionalFitness[i] > 0).ToList();
            
            // Direction is weighted five times distance. Example moving Right from an origin at x
            // 100..150, y 100..150: option A at x 200..250, y 100..150 scores 5*1+0.75 = 5.75,
            // while option B at the same x and y 300..350 aims at (225,300), has dot 0.496 and
            // scores about 3.23, so A wins.
            var relFitness = directionalFitness
                .Zip(relDistances, (dir, dist) => dir * 5 + dist)
                .ToList();

            var completeInfo = new List<(VisualElement Element, float fitness, float dirFitness, float distanceFitness, float distance, bool IsCandidate)>();

            for (var i = 0; i < options.Count; i++) {
                completeInfo.Add((options[i], fitness: relFitness[i], dirFitness: directionalFitness[i], distanceFitness: relDistances[i], distance: distances[i], IsCandidate: nonBackward[i])); 
            }

            // Returning null here lets TryToNavigateTo fall through to the next priority group.
            if (nonBackward.Count(static x => x) == 0) {
                NavigationLastActionDebugInfo += $"  No fitting target found in {options.Count} focusable elements\n";
                return null;
            }

            var best = completeInfo
                .Where(static x => x.IsCandidate)
                .MaxBy(static x => x.fitness);
            
            NavigationLastActionDebugInfo += $"  Fitting target found in {options.Count} focusable elements\n";

            return best.Element;
        }

        /// <summary>
        /// Besides IsNavigable, both content dimensions must be normal positive floats. This
        /// rejects zero, NaN, infinity and subnormal sizes, such as elements not laid out yet.
        /// </summary>
        private bool CanBeFocused(VisualElement target) {
            if (target is null)
                return false;
            
            var bounds = target.contentRect;
            return IsNavigable(target) && 
                float.IsNormal(bounds.width) &&
                float.IsNormal(bounds.height) &&
                bounds.width > 0 &&
                bounds.height > 0;
        }

        /// <summary>
        /// Requires registration, attachment, enabled state, focusability and flex display.
        /// Visibility is checked on the element and its chain, but opacity only on the direct
        /// parent.
        /// </summary>
        private bool IsNavigable(VisualElement target) {
            return handledElements.Contains(target) &&
                   target.parent != null &&
                   target.enabledInHierarchy &&
                   target.focusable &&
                   target.resolvedStyle.display == DisplayStyle.Flex &&
                   target.GetDisplayInHierarchy() &&
                   target.visible &&
                   target.parent.resolvedStyle.opacity > 0;
        }

        /// <summary>
        /// Returns me first if it can be focused, then its focusable direct children, then deeper
        /// focusable descendants. Excluded elements and class-pruned subtrees are skipped at every
        /// level.
        /// </summary>
        private List<VisualElement> FocusableChildren(VisualElement me, VisualElement exclude = null) {
            var validHierarchyChildren = me.ChildrenList()
                .Where(x => x != exclude && 
                    !x.ClassListContains(DisallowHierarchyDiscoveryUssClassName))
                .ToList();

            // Union drops duplicates while keeping first occurrences, so each element appears
            // once, at its shallowest position.
            return validHierarchyChildren
                .Prepend(me)
                .Where(x => CanBeFocused(x))
                .Union(validHierarchyChildren.SelectMany(x => FocusableChildren(x, exclude)))
                .ToList();
        }

        /// <summary>
        /// Text trail of the last move event: the direction, the origin, each group tried and the
        /// outcome.
        /// </summary>
        public string NavigationLastActionDebugInfo { get; private set; } = string.Empty;
    }
}
