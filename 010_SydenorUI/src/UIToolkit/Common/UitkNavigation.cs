/*
 * Provides directional focus navigation (arrow keys, gamepad) over a UI Toolkit screen. SetUp
 * walks the screen tree, records focusable elements as navigable and hooks NavigationMoveEvent on
 * the root. Per-element NavInstructions stored through SetNavInstruction name candidate targets
 * for each direction, and a geometric score picks among them. Focus then moves keyboard focus and
 * the highlight rectangle and scrolls enclosing ScrollViews. Setting the static ActiveNavigation
 * notifies every live instance, which enables itself only if it is the one selected.
 * InputController events show or hide the highlight and route Cancel, and TearDown must undo the
 * constructor's subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common
{
    public class UitkNavigation
    {
        /// <summary>
        /// Used for both ends of both axes when ScrollToWithMargin brings a newly focused element
        /// into view.
        /// </summary>
        private const float DefaultAutoscrollMargin = 120;
        public Vector2 VerticalAutoscrollMargins { get; set; } = new(DefaultAutoscrollMargin, DefaultAutoscrollMargin);
        public Vector2 HorizontalAutoscrollMargins { get; set; } = new(DefaultAutoscrollMargin, DefaultAutoscrollMargin);

        /// <summary>
        /// SetUp skips an element carrying this class together with its whole subtree, so nothing
        /// inside is registered unless HandleElement is called for it.
        /// </summary>
        public const string DisallowHierarchyDiscoveryUssClassName = "disallow-hierarchy-discovery";
        /// <summary>
        /// When the highlighted element carries this class, OnCancel returns before
        /// OnCancelPressed, leaving the back action to that element.
        /// </summary>
        public const string HandlesBackButtonUssClassName = "handles-back-button";

        /// <summary>
        /// Static, so one controller is shared by all instances; when it is null, navigation moves
        /// are silent.
        /// </summary>
        public static SoundsController SoundsController { get; set; }

        /// <summary>
        /// Explicit per-element routing. A focused element with no entry (and no delegating parent
        /// with one) ignores move events entirely.
        /// </summary>
        private readonly Dictionary<VisualElement, NavMap> navMap = new Dictionary<VisualElement, NavMap>( );
        /// <summary>
        /// Only elements in this set can be focused through Focus or counted as navigable by
        /// IsNavigable.
        /// </summary>
        private readonly HashSet<VisualElement> handledElements = new HashSet<VisualElement>( );

        private VisualElement root;
        private bool enabled;
        /// <summary>
        /// Shared by all instances; every constructed instance subscribes until its TearDown runs.
        /// </summary>
        private static UitkNavigation activeNavigation;
        private static Action<UitkNavigation> activeNavigationSwitched;

        /// <summary>
        /// On tvOS the highlight stays visible for the enabled instance even after clicks or
        /// scrolls.
        /// </summary>
        private bool AlwaysShowNavigationRect => enabled && Platform.IsTvOs;
        public NavigationHighlightRect Highlight { get; }

        public Action OnCancelPressed { get; set; }
        public NavTarget Default { get; set; }

        /// <summary>
        /// The setter always raises the switch event, even when assigning the current value, so
        /// each instance re-evaluates enabled and refreshes focus.
        /// </summary>
        public static UitkNavigation ActiveNavigation
        {
            get => activeNavigation;
            set
            {
                activeNavigation = value;
                activeNavigationSwitched?.Invoke(value);
            }
        }

        /// <summary>
        /// Starts disabled and does not yet listen for move events; SetUp registers that handler
        /// and setting ActiveNavigation enables the instance. The singleton InputController and the
        /// static event hold references to this instance until TearDown.
        /// </summary>
        public UitkNavigation(VisualElement screenRoot)
        {
            root = screenRoot;
            Highlight = new NavigationHighlightRect( );
            screenRoot.Add(Highlight);

            InputController.Instance.Click += HideNavigation;
            InputController.Instance.Scroll += HideNavigation;
            InputController.Instance.NavigationTrigger += ShowNavigation;
            InputController.Instance.Cancel += OnCancel;
            activeNavigationSwitched += OnNavigationSwitch;
        }

        /// <summary>
        /// Moves the highlight to the new root but neither clears the handled set nor hooks the new
        /// root, so SetUp is needed afterwards for moves to work.
        /// </summary>
        public void UpdateScreenRoot(VisualElement screenRoot)
        {
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            root = screenRoot;
            Highlight.RemoveFromHierarchy( );
            screenRoot?.Add(Highlight);
        }

        /// <summary>
        /// Bound to Click and Scroll, so pointer input hides the highlight.
        /// </summary>
        private void HideNavigation( )
        {
            Highlight.Visible = AlwaysShowNavigationRect;
        }

        /// <summary>
        /// Only the active instance reacts. If the highlight is already showing, this does nothing;
        /// otherwise it shows the highlight and revalidates focus.
        /// </summary>
        private void ShowNavigation( )
        {
            if(ActiveNavigation != this)
            {
                return;
            }

            if(Highlight.Visible)
            {
                return;
            }

            Highlight.Visible = true;
            RefreshFocus( );
        }

        /// <summary>
        /// Also bound to InputController.Cancel, so every instance receives the event and the
        /// active check filters it.
        /// </summary>
        public void OnCancel( )
        {
            if(ActiveNavigation != this)
            {
                return;
            }

            if(Highlight?.Target?.ClassListContains(HandlesBackButtonUssClassName) == true)
            {
                return;
            }

            OnCancelPressed?.Invoke( );
        }

        /// <summary>
        /// Reverses the constructor and SetUp. The highlight is hidden and detached, and both maps
        /// are emptied; after this the instance ignores input and switches.
        /// </summary>
        public void TearDown( )
        {
            activeNavigationSwitched -= OnNavigationSwitch;
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            root = null;
            Highlight.Visible = false;
            Highlight.Target = null;
            Highlight.RemoveFromHierarchy( );
            enabled = false;

            navMap.Clear( );
            handledElements.Clear( );

            InputController.Instance.Click -= HideNavigation;
            InputController.Instance.Scroll -= HideNavigation;
            InputController.Instance.NavigationTrigger -= ShowNavigation;
            InputController.Instance.Cancel -= OnCancel;
        }

        /// <summary>
        /// Picks from Default in order, trying each target and then its focusable descendants. The
        /// highlight is forced visible only on tvOS.
        /// </summary>
        public void FocusDefault( )
        {
            if(!enabled)
            {
                return;
            }

            VisualElement target = PickFirstTarget(Default, null);
            if(target == null)
            {
                Debug.LogWarning($"Couldn't select valid default target (root: {root?.PrintPath( )})");
                return;
            }

            Focus(target, AlwaysShowNavigationRect);
        }

        public void RefreshOrFocusDefault( )
        {
            if(Highlight.Target == null)
            {
                FocusDefault( );
                return;
            }
            RefreshFocus( );
        }

        /// <summary>
        /// Unregistered elements are ignored silently. forceActivate can only turn the highlight
        /// on, since |= never clears Visible.
        /// </summary>
        public void Focus(VisualElement target, bool forceActivate = false)
        {
            if(!enabled)
            {
                return;
            }

            if(!handledElements.Contains(target))
            {
                return;
            }

            target.Focus( );
            Highlight.Target = target;
            Highlight.Visible |= forceActivate;

            // Every ScrollView ancestor is asked to scroll, innermost first, so nested scroll
            // areas all bring the target into view.
            for(VisualElement ve = target.parent; ve != null; ve = ve.parent)
            {
                if(!(ve is ScrollView scrollView))
                {
                    continue;
                }

                scrollView.ScrollToWithMargin(target, VerticalAutoscrollMargins, HorizontalAutoscrollMargins);
            }
        }

        /// <summary>
        /// Leaves the highlight and its target untouched; SetUp must run again before moves are
        /// handled.
        /// </summary>
        public void Clear( )
        {
            root?.UnregisterCallback<NavigationMoveEvent>(OnNavigationMove);
            navMap.Clear( );
            handledElements.Clear( );
        }

        /// <summary>
        /// Recursive. The outer call (null or root) hooks the move handler, and inner calls pass a
        /// child so isRoot is false. The element passed in is never registered itself, only its
        /// descendants. For example, a focusable button inside a plain container is found on the
        /// second level.
        /// </summary>
        public void SetUp(VisualElement setUpRoot = null)
        {
            setUpRoot ??= root;
            if(root is null)
            {
                return;
            }

            bool isRoot = setUpRoot == root;
            if(isRoot)
            {
                root.RegisterCallback<NavigationMoveEvent>(OnNavigationMove);
            }

            foreach(VisualElement child in setUpRoot.ChildrenList( ))
            {
                if(child.ClassListContains(DisallowHierarchyDiscoveryUssClassName))
                {
                    continue;
                }

                if(child.focusable)
                {
                    HandleElement(child);
                }

                // Recursion follows the focusable check, so focusable elements' own descendants
                // are discovered too.
                SetUp(child);
            }
        }

        /// <summary>
        /// Lets callers register elements that SetUp skipped or that were added after it ran.
        /// </summary>
        public void HandleElement(VisualElement element)
        {
            handledElements.Add(element);
        }

        /// <summary>
        /// Creates the map lazily and overwrites any earlier instruction for the same direction.
        /// Only Up, Down, Left and Right are accepted; other directions make NavMap throw
        /// ArgumentException.
        /// </summary>
        public void SetNavInstruction(VisualElement element, NavigationMoveEvent.Direction direction, NavInstruction instructions)
        {
            if(!navMap.TryGetValue(element, out NavMap map))
            {
                map = new NavMap( );
                navMap.Add(element, map);
            }

            map.Set(direction, instructions);
        }

        /// <summary>
        /// Clears the highlight only; the element keeps its keyboard focus.
        /// </summary>
        public void Hide( )
        {
            Highlight.Target = null;
            Highlight.Visible = false;
        }

        /// <summary>
        /// A group of alternative elements treated as one candidate set; null entries are dropped
        /// at construction.
        /// </summary>
        public readonly struct NavTarget
        {
            public readonly VisualElement[] Targets;
            public VisualElement Target => Targets.FirstOrDefault( );

            /// <summary>
            /// Goes through the single-element constructor, which turns null into a zero-length
            /// array.
            /// </summary>
            public static NavTarget Empty => new((VisualElement)null);

            /// <summary>
            /// default(NavTarget) has a null array, so both forms count as empty.
            /// </summary>
            public bool IsEmpty => Targets is null || Targets.Length == 0;

            public static implicit operator NavTarget(VisualElement ve) => new(ve);

            public static implicit operator NavTarget(UitkTemplateScript tms) => new(tms?.Root);

            public static implicit operator NavTarget(List<VisualElement> options) => new(options.ToArray( ));

            public NavTarget(VisualElement target)
            {
                Targets = target == null ? Array.Empty<VisualElement>( ) : new[] { target };
            }

            public NavTarget(params VisualElement[] targets)
            {
                Targets = targets.Where(x => x != null).ToArray( );
            }
        }

        /// <summary>
        /// An ordered fallback list: TryToNavigateTo tries each NavTarget in turn and stops at the
        /// first that yields a focusable element.
        /// </summary>
        public readonly struct NavInstruction
        {
            public readonly NavTarget[] Targets;

            /// <summary>
            /// default leaves Targets null, which IsEmpty treats as empty.
            /// </summary>
            public static NavInstruction Empty => default;

            public bool IsEmpty => Targets is null || Targets.Length == 0;

            public static implicit operator NavInstruction(NavTarget nt) => new(nt);

            public NavInstruction(params NavTarget[] targets)
            {
                // Empty NavTargets are filtered out, so later code can rely on each stored group
                // having at least one element.
                Targets = targets?.Where(x => !x.IsEmpty).ToArray( ) ?? Array.Empty<NavTarget>( );
            }

            /// <summary>
            /// Returns a new instruction because the struct is immutable. For example, [A, B] with
            /// C prepended gives [C, A, B]; empty input falls through to a single-target
            /// instruction.
            /// </summary>
            public NavInstruction Prepend(NavTarget target)
            {
                if(Targets?.Length > 0)
                {
                    return new NavInstruction(new[] { target }.Concat(Targets).ToArray( ));
                }
                return new NavInstruction(target);
            }

            public NavInstruction Append(NavTarget target)
            {
                if(Targets?.Length > 0)
                {
                    return new NavInstruction(Targets.Concat(new[] { target }).ToArray( ));
                }
                return new NavInstruction(target);
            }
            public NavInstruction Prepend(params NavTarget[] targets)
            {
                if(Targets?.Length > 0)
                {
                    return new NavInstruction(targets.Concat(Targets).ToArray( ));
                }
                return new NavInstruction(targets);
            }

            public NavInstruction Append(params NavTarget[] targets)
            {
                if(Targets?.Length > 0)
                {
                    return new NavInstruction(Targets.Concat(targets).ToArray( ));
                }
                return new NavInstruction(targets);
            }
        }

        /// <summary>
        /// Holds one instruction slot per cardinal direction; unset slots stay default and
        /// therefore empty.
        /// </summary>
        private class NavMap
        {
            private readonly NavInstruction[] directedInstructions = new NavInstruction[4];

            public NavInstruction Get(NavigationMoveEvent.Direction direction)
            {
                return directedInstructions[Index(direction)];
            }

            public void Set(NavigationMoveEvent.Direction direction, NavInstruction navDirection)
            {
                directedInstructions[Index(direction)] = navDirection;
            }

            /// <summary>
            /// Previous and Next are not accepted here; OnNavigationMove maps them to Left and
            /// Right before lookup.
            /// </summary>
            private int Index(NavigationMoveEvent.Direction direction)
            {
                return direction switch
                {
                    NavigationMoveEvent.Direction.Up => 0,
                    NavigationMoveEvent.Direction.Down => 1,
                    NavigationMoveEvent.Direction.Left => 2,
                    NavigationMoveEvent.Direction.Right => 3,
                    _ => throw new ArgumentException($"Unsupported navigation direction {direction:G}", nameof(direction))
                };
            }
        }

        /// <summary>
        /// Runs on every live instance whenever ActiveNavigation is assigned, enabling only the
        /// selected one.
        /// </summary>
        private void OnNavigationSwitch(UitkNavigation selected)
        {
            enabled = selected == this;
            Highlight.Visible = AlwaysShowNavigationRect;
            RefreshFocus( );
        }

        /// <summary>
        /// A disabled instance blurs focus only if the focused element is one of its own, so it
        /// does not steal focus from another screen. An enabled instance falls back from the
        /// current focus to the highlight target and then to Default.
        /// </summary>
        private void RefreshFocus( )
        {
            if(!enabled)
            {
                if((root.panel?.focusController?.focusedElement as VisualElement) is VisualElement focus && handledElements.Contains(focus))
                {
                    focus?.Blur( );
                }
                Highlight.Visible = false;

                return;
            }

            VisualElement currentFocus = root.panel?.focusController?.focusedElement as VisualElement;
            VisualElement reFocus = currentFocus;

            if(!CanBeFocused(reFocus))
            {
                reFocus = Highlight.Target;
            }

            if(!CanBeFocused(reFocus))
            {
                reFocus = PickFirstTarget(Default, null);
            }

            // Focus is reapplied in every case except a TextField that already holds focus.
            if(currentFocus != reFocus || (reFocus is not TextField))
            {
                reFocus?.Focus( );
            }

            Highlight.Target = reFocus;
            // && binds tighter than ||, so outside tvOS the highlight keeps its previous
            // visibility only when some target was found.
            Highlight.Visible = AlwaysShowNavigationRect || Highlight.Visible && reFocus != null;
        }

        /// <summary>
        /// The event is consumed before the enabled check, so the built-in UI Toolkit navigation
        /// never runs under this root, even when disabled or when no instruction matches.
        /// </summary>
        private void OnNavigationMove(NavigationMoveEvent e)
        {
            e.PreventDefault( );
            e.StopPropagation( );
            if(e.target is not VisualElement focus || !enabled)
            {
                return;
            }

            if(e.direction == NavigationMoveEvent.Direction.None)
            {
                return;
            }

            // Focus may land on an inner part of a composite control, so a parent with
            // delegatesFocus is tried as the lookup key.
            if(!navMap.TryGetValue(focus, out NavMap map))
            {
                if(focus.parent is { delegatesFocus: true })
                {
                    focus = focus.parent;
                    if(!navMap.TryGetValue(focus, out map))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // Sequential Previous/Next moves reuse the horizontal instructions.
            NavigationMoveEvent.Direction direction = e.direction switch
            {
                NavigationMoveEvent.Direction.Previous => NavigationMoveEvent.Direction.Left,
                NavigationMoveEvent.Direction.Next => NavigationMoveEvent.Direction.Right,
                _ => e.direction
            };

            NavInstruction navigationInstruction = map.Get(direction);
            // The click sound plays only when a target was actually focused.
            if(TryToNavigateTo(navigationInstruction, focus, direction))
            {
                SoundsController?.PlayClick( );
            }
        }

        /// <summary>
        /// Each NavTarget is scored separately, so an earlier group wins even if a later group
        /// holds a geometrically better element.
        /// </summary>
        private bool TryToNavigateTo(NavInstruction navigationInstruction, VisualElement origin, NavigationMoveEvent.Direction direction)
        {
            if(navigationInstruction.IsEmpty)
            {
                return false;
            }

            foreach(NavTarget targets in navigationInstruction.Targets)
            {
                VisualElement target = PickBestTarget(targets, origin, direction);
                if(target != null)
                {
                    Focus(target, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each entry is tried first as itself and then through its focusable subtree. For example,
        /// a non-focusable panel yields its first focusable descendant. origin is never returned.
        /// </summary>
        private VisualElement PickFirstTarget(NavTarget navigationInstruction, VisualElement origin)
        {
            if(navigationInstruction.IsEmpty)
            {
                return null;
            }

            foreach(VisualElement target in navigationInstruction.Targets)
            {
                List<VisualElement> children = FocusableChildren(target, origin);
                children = children.Prepend(target).ToList( );
                VisualElement first = children.FirstOrDefault(x => CanBeFocused(x) && x != origin);
                if(first != null)
                {
                    return first;
                }
            }

            return null;
        }

        /// <summary>
        /// Targets is non-null here because NavInstruction drops empty groups. A single element is
        /// used directly when focusable and not the origin; otherwise, and for groups, candidates
        /// are the focusable subtrees.
        /// </summary>
        private VisualElement PickBestTarget(NavTarget navigationInstruction, VisualElement origin, NavigationMoveEvent.Direction direction)
        {
            if(navigationInstruction.Targets.Length == 0)
            {
                return null;
            }

            if(navigationInstruction.Targets.Length == 1)
            {
                VisualElement t = navigationInstruction.Targets[0];
                if(CanBeFocused(t) && t != origin)
                {
                    return t;
                }

                return PickBestTarget(FocusableChildren(t, origin), origin, direction);
            }

            IEnumerable<VisualElement> options = navigationInstruction.Targets.SelectMany(x => FocusableChildren(x, origin))
                                                                              .ToList( );
            return PickBestTarget(options.ToList( ), origin, direction);
        }

        /// <summary>
        /// Scores candidates by alignment, then nearness. In world coordinates y grows downward,
        /// hence Up maps to Vector2.down. Each option is projected to the point nearest the
        /// origin's centre on the cross axis, so a same-row element scores fitness 1. Example
        /// moving Right from centre (100,100), left edge 50: A at (300,100), left edge 250, scores
        /// 5×1 + (1 − 200/400) = 5.5. B, projected to (200,280) with left edge 150, scores 5×0.486
        /// + 0.75 ≈ 3.18, so A wins.
        /// </summary>
        private VisualElement PickBestTarget(List<VisualElement> options, VisualElement origin, NavigationMoveEvent.Direction direction)
        {
            // Distance scaling: 400 units away scores 0, nearer is positive and farther goes
            // negative.
            const int rangeClamp = 400;

            if(options.Count == 0)
            {
                return null;
            }

            Rect oBound = origin.worldBound;
            Vector2 originPos = oBound.center;
            Vector2 geometricDirection = direction switch
            {
                NavigationMoveEvent.Direction.Up => Vector2.down,
                NavigationMoveEvent.Direction.Down => Vector2.up,
                NavigationMoveEvent.Direction.Left => Vector2.left,
                NavigationMoveEvent.Direction.Right => Vector2.right,
                _ => Vector2.down // Fallback if somehow it's set otherwise
            };
            List<Vector2> oPositions = options.Select(x =>
                                              {
                                                  Rect bounds = x.worldBound;
                                                  float x2 = bounds.center.x;
                                                  float y = bounds.center.y;
                                                  if(direction is NavigationMoveEvent.Direction.Left or NavigationMoveEvent.Direction.Right)
                                                  {
                                                      float yMin = x.worldBound.yMin;
                                                      float yMax = x.worldBound.yMax;
                                                      y = Mathf.Clamp(originPos.y, yMin, yMax);
                                                  }
                                                  else
                                                  {
                                                      float xMin = x.worldBound.xMin;
                                                      float xMax = x.worldBound.xMax;
                                                      x2 = Mathf.Clamp(originPos.x, xMin, xMax);
                                                  }

                                                  return new Vector2(x2, y);
                                              })
                                              .Select(x => (x - originPos).normalized)
                                              .ToList( );

            List<float> directionalFitness = oPositions.Select(x => Vector2.Dot(x, geometricDirection)).ToList( );

            // Distances run edge to edge along the axis; for example, Down compares top edges, so
            // an option must start below the origin's top.
            List<float> distances = direction switch
            {
                NavigationMoveEvent.Direction.Down => options.Select(x => x.worldBound.yMin - origin.worldBound.yMin)
                                                             .ToList( ),
                NavigationMoveEvent.Direction.Up => options.Select(x => origin.worldBound.yMax - x.worldBound.yMax)
                                                           .ToList( ),
                NavigationMoveEvent.Direction.Left => options.Select(x => origin.worldBound.xMax - x.worldBound.xMax)
                                                             .ToList( ),
                _ => options.Select(x => x.worldBound.xMin - origin.worldBound.xMin)
                            .ToList( )
            };
            List<float> scaledDistances = distances.Select(x => 1 - (x / rangeClamp))
                                                   .ToList( );

            // Only options ahead of the origin both by edge distance and by direction are
            // eligible.
            List<bool> inRange = options.Select((x, i) => distances[i] > 0 && directionalFitness[i] > 0)
                                        .ToList( );
            List<float> aggregateDistances = directionalFitness.Zip(scaledDistances, (dir, dist) => (dir * 5) + dist)
                                                               .ToList( );

            List<(VisualElement element, float aggregate, float direction, float distance, float distRaw, bool inRange
                )> grading = new List<(VisualElement, float, float, float, float, bool)>( );
            for(int i = 0; i < options.Count; i++)
            {
                grading.Add((options[i], aggregateDistances[i], directionalFitness[i], scaledDistances[i], distances[i],
                             inRange[i]));
            }

            if(Enumerable.Count(inRange, x => x) == 0)
            {
                return null;
            }

            return grading.Where(x => x.inRange)
                          .MaxBy(x => x.aggregate)
                          .element;
        }

        /// <summary>
        /// float.IsNormal rejects zero, NaN, infinities and subnormals, so elements with no
        /// laid-out size are excluded.
        /// </summary>
        private bool CanBeFocused(VisualElement target)
        {
            if(target == null)
            {
                return false;
            }

            Rect rect = target.contentRect;
            return IsNavigable(target) && float.IsNormal(rect.width) && float.IsNormal(rect.height) && rect.width > 0 &&
                   rect.height > 0;
        }

        /// <summary>
        /// Requires membership in the handled set, enabled and focusable state, display Flex on
        /// itself and in the hierarchy, visibility, and non-zero opacity on the immediate parent
        /// only.
        /// </summary>
        private bool IsNavigable(VisualElement target)
        {
            return (handledElements.Contains(target) && target.enabledInHierarchy && target.focusable) &&
                   (target.resolvedStyle.display == DisplayStyle.Flex && target.GetDisplayInHierarchy( ) &&
                    target.visible && (target.parent?.resolvedStyle.opacity ?? 1f) > .0f);
        }

        /// <summary>
        /// Recursive over the whole subtree. exclude is removed before recursion, so its subtree is
        /// skipped too. Union drops duplicates, and order is focusable direct children and me
        /// first, then deeper descendants.
        /// </summary>
        private List<VisualElement> FocusableChildren(VisualElement me, VisualElement exclude = null)
        {
            List<VisualElement> children = me.ChildrenList( )
                                             .Where(x => x != exclude)
                                             .ToList( );
            List<VisualElement> all = children.Union(new[] { me })
                                              .Where(x => CanBeFocused(x))
                                              .Union(children.SelectMany(x => FocusableChildren(x, exclude)))
                                              .ToList( );

            return all.ToList( );
        }
    }
}
