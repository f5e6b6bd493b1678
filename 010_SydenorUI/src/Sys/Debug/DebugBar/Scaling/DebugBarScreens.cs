/*
 * A floating debug panel that shows the state of the top screen and of the whole screen stack, and
 * acts on them while the app runs. The constructor finds the panel's parts by name and wires the
 * buttons. It then refreshes all three sections every 500 ms through SparseUpdate. The scaling
 * section reads and writes the reference resolution of either a CanvasScaler (uGUI screens) or a
 * UITK panel. The stack and navigation sections reach non-public members of ScreenStack and
 * UitkScreen by reflection. The container and tile actions add absolutely positioned labels to the
 * live UITK tree to show types, addresses and analytics paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sydenor.Backend.Common.ScreenSystem;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.Detail;
using Sydenor.UI.UIToolkit.Detail.Collection;
using Sydenor.UI.UIToolkit.Search;
using UnityEngine;
using UnityEngine.UIElements;
using IScreen = Sydenor.UI.Common.ScreenSystem.IScreen;

namespace Sydenor.UI.Sys.Debug.DebugBar.Scaling
{
    public class DebugBarScreens : UitkTemplateScript
    {
        /// <summary>
        /// Refresh period for SparseUpdate, in milliseconds.
        /// </summary>
        const int UpdateIntervalMs = 500;
        readonly Label scalingInfoLabel;
        readonly VisualElement scalingButtonsList;
        readonly VisualElement screenStack;
        readonly VisualTreeAsset screenStackItemAsset;
        readonly VisualElement navigation;
        readonly Label navigationSelection;
        readonly VisualElement navigationRectShown;
        readonly Button navigationRescan;
        readonly Button navigationSelectDefault;
        readonly Label navigationLastActionLog;

        /// <summary>
        /// Holds the screen stack's own list object, read once by reflection, so every refresh sees
        /// its current contents without reading the property again.
        /// </summary>
        List<IScreen>? screenStackList;

        /// <summary>
        /// Reflected handle to UitkScreen's private "navigation" field. SelectDefaultInNavigation
        /// uses it to reach the top screen's own navigation rather than
        /// UitkNavigation.ActiveNavigation.
        /// </summary>
        readonly FieldInfo screenNavigationMember = typeof(UitkScreen).GetField("navigation", BindingFlags.NonPublic | BindingFlags.Instance)!;

        public DebugBarScreens(VisualElement root) : base(root)
        {
            // Closing detaches the whole panel from the visual tree. The registered update
            // function is not touched here.
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;

            var scalingRoot = root.AssertQ("Scaling");

            scalingInfoLabel = scalingRoot.AssertQ<Label>("InfoLabel");

            scalingButtonsList = scalingRoot.AssertQ("List");

            // Each preset goes through SetResolution, so the top screen's minimum and maximum
            // still clamp it. Max is the BigPC default multiplied by the XL user scaling.
            scalingButtonsList.AssertQ<Button>("Max").clicked += () =>
            {
                SetResolution(MaxResolution);
            };
            scalingButtonsList.AssertQ<Button>("L").clicked += () =>
            {
                SetResolution(ScalingConstants.DefaultResolutions[ScalingUtils.ScalingPlatformType.BigPC]);
            };
            scalingButtonsList.AssertQ<Button>("Default").clicked += () =>
            {
                SetResolution(ScalingConstants.DefaultResolutions[ScalingUtils.ScalingPlatformType.SmallPC]);
            };
            scalingButtonsList.AssertQ<Button>("S").clicked += () =>
            {
                SetResolution(ScalingConstants.DefaultResolutions[ScalingUtils.ScalingPlatformType.Phone]);
            };
            scalingButtonsList.AssertQ<Button>("Min").clicked += () =>
            {
                SetResolution(ScalingConstants.MinScalingReferenceResolution);
            };


            // Plus and Minus scale the current resolution by 1.1 and by its inverse, so one press
            // of each roughly cancels out.
            scalingButtonsList.AssertQ<Button>("Plus").clicked += () =>
            {
                ModifyResolution(1.1f);
            };

            scalingButtonsList.AssertQ<Button>("Minus").clicked += () =>
            {
                ModifyResolution(1f / 1.1f);
            };


            var stackRoot = root.AssertQ("Stack");

            screenStack = stackRoot.AssertQ("Screens");

            // The first child in the authored layout is only a sample row. Its template is kept,
            // the sample is cleared, and 20 identical rows are cloned. That fixed count caps how
            // many stack entries can be shown.
            screenStackItemAsset = screenStack[0].GetTemplate()!;

            screenStack.Clear();
            for (int i = 0; i < 20; i++)
            {
                screenStack.Add(screenStackItemAsset.CloneTree());
            }

            // "Stack" is non-public, so reflection is the only way to reach it. If the value is
            // not a List<IScreen>, the "as" cast leaves the field null.
            screenStackList = typeof(ScreenStack).GetProperty("Stack", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(UIController.Instance.ScreenStack) as List<IScreen>;

            navigation = root.AssertQ("Navigation");

            navigationSelection = navigation.AssertQ<Label>("SelectedInfo");
            navigationRectShown = navigation.AssertQ("RectShown");
            navigationRescan = navigation.AssertQ<Button>("Rescan");
            // Rescan acts only when the top screen is UITK; for any other screen the
            // null-conditional call does nothing.
            navigationRescan.clicked += () =>
            {
                (Screens.TopScreen as UitkScreen)?.ReScan();
            };
            navigationSelectDefault = navigation.AssertQ<Button>("SelectDefault");
            navigationSelectDefault.clicked += SelectDefaultInNavigation;
            navigationLastActionLog = navigation.AssertQ<Label>("LastActionLog");

            // Dragging adds each pointer delta to the panel's current translate, so the panel
            // follows the pointer from wherever it was last left.
            root.AssertQ("Dragger").AddManipulator(new CapturingPointerManipulator
            {
                OnDrag = (Vector2 _, Vector2 delta) =>
                {
                    root.style.translate = new Translate(
                        root.style.translate.value.x.value + delta.x,
                        root.style.translate.value.y.value + delta.y);
                }
            });

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(UpdateIntervalMs));
            // An immediate first refresh fills the labels straight away instead of leaving them
            // blank until the first 500 ms tick.
            SparseUpdate();
        }

        /// <summary>
        /// Values are truncated by the int cast, so a product of 1920.6 becomes 1920.
        /// </summary>
        Vector2Int MaxResolution =>
            new(
                (int)(ScalingConstants.DefaultResolutions[ScalingUtils.ScalingPlatformType.BigPC].x * ScalingConstants.UserScaling[ScalingModifier.XL]),
                (int)(ScalingConstants.DefaultResolutions[ScalingUtils.ScalingPlatformType.BigPC].y * ScalingConstants.UserScaling[ScalingModifier.XL]));

        void SparseUpdate()
        {
            UpdateScaling();
            UpdateScreenStack();
            UpdateNavInfo();
        }

        void UpdateScaling()
        {
            var screen = Screens.TopScreen;
            Vector2 current = CurrentResolution(screen);

            // A screen without IScaling gets a red warning, and the resize buttons are hidden,
            // because SetResolution and ModifyResolution could not act on it.
            if (screen is not IScaling scaling)
            {
                scalingInfoLabel.text = "Unsupported, screen must be IScaling";

                scalingInfoLabel.AddToClassList("negative");
                scalingInfoLabel.RemoveFromClassList("muted");

                scalingButtonsList.SetDisplay(false);
            }
            else
            {
                // Shows the scaling type name, the current reference resolution rounded to whole
                // pixels, and any limits. Example: "X @ 1280x720. Minimum 800x600".
                scalingInfoLabel.text = $"{scaling.ScalingType.Name} @ {current.x:0}x{current.y:0}. {GetResolutionLimitsDescription(scaling)}";

                scalingInfoLabel.AddToClassList("muted");
                scalingInfoLabel.RemoveFromClassList("negative");

                scalingButtonsList.SetDisplay(true);
            }
        }

        void UpdateScreenStack()
        {
            int count = screenStackList!.Count;
            // All 20 rows are visited on every tick. ElementAtOrDefault returns null past the end
            // of the list, which hides the row. Entries at index 20 and above are never shown.
            for (int i = 0; i < 20; i++)
            {
                var item = screenStack[i];
                var screen = screenStackList.ElementAtOrDefault(i);

                item.SetDisplay(screen != null);

                if (screen != null)
                {
                    var address = (screen as IAddressableScreen)?.Address;
                    var weblink = TryToCreateWeblink(address);

                    item.Q<Label>("Type").text = screen is UitkScreen ? "UITK" : "UGUI";
                    // Inactive screens keep their row but fade to 40% opacity.
                    item.Q<Label>("Type").style.opacity = screen.Active ? 1f : 0.4f;
                    // The type name is added only when the object's name differs from it, so a
                    // screen named after its class shows a single name.
                    item.Q<Label>("Name").text = screen.GetType().Name == screen.name ? screen.name : $"{screen.name} (type {screen.GetType().Name})";
                    item.Q<Label>("Address").text = $"{address:C}";

                    item.Q<Button>("Link").SetDisplay(weblink != null);
                    // Assigning a new Clickable on every tick replaces the previous one rather
                    // than adding to it. Each button therefore always acts on the screen currently
                    // in that row.
                    item.Q<Button>("Link").clickable = new Clickable(() =>
                    {
                        weblink?.Process();
                    });

                    // The entry at index 0 cannot be closed, and PopTo is disabled on the last
                    // entry, since popping to it would change nothing.
                    item.Q<Button>("Close").SetEnabled(i > 0);
                    item.Q<Button>("Close").clickable = new Clickable(() =>
                    {
                        UIController.Instance.ScreenStack.Remove(screen, true);
                    });

                    item.Q<Button>("PopTo").SetEnabled(i < count - 1);
                    item.Q<Button>("PopTo").clickable = new Clickable(() =>
                    {
                        UIController.Instance.ScreenStack.PopTo(screen);
                    });

                    // The pattern binds as one unit: the row must be the last entry and its screen
                    // must be one of the four content screen types.
                    item.Q<Button>("Containers").SetDisplay(i == count - 1 && screen is DetailContentScreen or DashboardContentScreen or SearchScreen or CollectionScreen);
                    item.Q<Button>("Containers").clickable = new Clickable(() =>
                    {
                        TryToHighlightContainers(screen);
                    });
                }
            }
        }

        void UpdateNavInfo()
        {
            var uitkScreen = Screens.TopScreen as UitkScreen;
            // The whole navigation section is hidden unless the top screen is UITK. The early
            // return then leaves the labels as they were.
            navigation.SetDisplay(uitkScreen != null);

            if (uitkScreen == null)
            {
                return;
            }

            var nav = UitkNavigation.ActiveNavigation;

            if (nav == null)
            {
                navigationSelection.text = "NO ACTIVE NAVIGATION!";

                // The highlight indicator is hidden too, so a stale "shown" state is not displayed
                // when no navigation is active.
                navigationRectShown.SetDisplay(false);
                return;
            }

            var rect = nav.Highlight;

            navigationRectShown.SetDisplay(rect.Visible);

            if (rect.Target == null)
            {
                navigationSelection.text = "no element selected!";
            }
            else
            {
                navigationSelection.text = "Selected: " + rect.Target.name;

                // Target is the element that navigation selected, and VisualTarget is the element
                // that draws the highlight. When they differ, both names are shown.
                if (rect.VisualTarget != rect.Target)
                {
                    navigationSelection.text += $" (visually: {rect.VisualTarget.name})";
                }
            }

            navigationLastActionLog.text = nav.NavigationLastActionDebugInfo;
        }

        /// <summary>
        /// Returns Vector2.zero for screens that are neither uGUI nor UITK. UpdateScaling then
        /// prints 0x0 for those screens.
        /// </summary>
        Vector2 CurrentResolution(IScreen screen)
        {
            if (screen is BaseScreen baseScreen)
            {
                return baseScreen.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
            }

            if (screen is UitkScreen uitkScreen)
            {
                return uitkScreen.Panel.referenceResolution;
            }

            return Vector2.zero;
        }

        void SetResolution(Vector2Int resolution)
        {
            var screen = Screens.TopScreen;
            // Only DashboardScaling screens are resized. ModifyResolution accepts any IScaling, so
            // for other scaling types a button press ends here with no change.
            if (screen is not IScaling<DashboardScaling> scaling)
            {
                return;
            }

            // A missing limit falls back to the requested value, so that side of the clamp has no
            // effect. Example: min 800x600 and no max, a request for 640x480 gives 800x600, while
            // 2000x1200 passes through unchanged.
            Vector2Int min = scaling.MinimumReferenceResolution ?? resolution;
            Vector2Int max = scaling.MaximumReferenceResolution ?? resolution;

            Vector2Int clamped = new(
                Mathf.Clamp(resolution.x, min.x, max.x),
                Mathf.Clamp(resolution.y, min.y, max.y));

            if (screen is BaseScreen baseScreen)
            {
                baseScreen.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = clamped;
            }
            else if (screen is UitkScreen uitkScreen)
            {
                uitkScreen.Panel.referenceResolution = clamped;
            }
        }

        void ModifyResolution(float amount)
        {
            var screen = Screens.TopScreen;
            if (screen is not IScaling)
            {
                return;
            }

            var currentResolution = CurrentResolution(screen);

            // The cast truncates. From 1000x500, Plus gives 1100x550. Minus then gives 1100 ×
            // (1/1.1f) ≈ 999.99996, which becomes 999.
            SetResolution(new Vector2Int((int)(currentResolution.x * amount), (int)(currentResolution.y * amount)));
        }

        UitkNavigation? ScreenNavigation(UitkScreen? screen)
        {
            if (screen == null)
            {
                return null;
            }

            return screenNavigationMember.GetValue(screen) as UitkNavigation;
        }

        /// <summary>
        /// Focuses the navigation's default element and forces the highlight visible, so the result
        /// is seen even if the highlight was hidden.
        /// </summary>
        void SelectDefaultInNavigation()
        {
            var nav = ScreenNavigation(Screens.TopScreen as UitkScreen);
            if (nav == null)
            {
                return;
            }

            nav.FocusDefault();
            nav.Highlight.Visible = true;
        }

        void TryToHighlightContainers(IScreen screen)
        {
            // Does nothing once the screen is no longer registered. This protects handlers bound
            // on an earlier tick that outlive their screen.
            if (Screens.GetScreen(x => x == screen) == null)
            {
                return;
            }

            // Only elements with the "detail-container-instance" class whose userData is a
            // DetailContainerScript are kept. For a non-UITK screen the whole chain yields null
            // and the block below is skipped.
            var containerVisualElements = (screen as UitkScreen)?.RootVisualElement?.Query(className: "detail-container-instance").ToList().Select(x => (container: x.userData as DetailContainerScript, visualElement: x)).Where(x => x.container != null).ToList();

            if (containerVisualElements is { Count: > 0 })
            {
                foreach (var t in containerVisualElements)
                {
                    var container = t.container!;
                    var visualElement = t.visualElement;

                    // The check for an existing "debug-highlight" child makes repeated clicks add
                    // only one label per container.
                    if (visualElement.Q(className: "debug-highlight") == null)
                    {
                        var highlightElement = new Label
                        {
                            name = "DebugHighlight",
                            text = $"<color=#4FAAFF>{container.GetType().Name}</color> {container.Address:C}".Replace("|", " | "),

                            style =
                            {
                                backgroundColor = (Color)new Color32(17, 7, 40, (byte)(255 * 0.25f)),
                                position = Position.Absolute,
                                right = 0,
                                top = 0,
                                borderBottomLeftRadius = 8,
                                borderBottomRightRadius = 8,
                                borderTopLeftRadius = 8,
                                borderTopRightRadius = 8,
                                paddingLeft = 8,
                                paddingRight = 8,
                                paddingTop = 4,
                                paddingBottom = 4,
                            }
                        };

                        highlightElement.AddToClassList("debug-highlight", "default", "bold16", "rich-text-label");
                        // The label ignores picking, so clicks still reach the container under it.
                        highlightElement.pickingMode = PickingMode.Ignore;

                        visualElement.Add(highlightElement);
                    }
                }
            }

            // Tiles are labelled after containers, even when no container was found.
            HighlightTiles(screen);
        }

        void HighlightTiles(IScreen screen)
        {
            var tileVisualElements = (screen as UitkScreen)?.RootVisualElement?.Query(className: "tile-instance").ToList();
            // Tiles without Analytics are skipped. Like containers, each tile gets at most one
            // label.
            foreach (var visualElement in tileVisualElements!)
            {
                var tile = visualElement.userData as Tile;

                if (visualElement.Q(className: "debug-highlight") == null)
                {
                    if (tile?.Analytics != null)
                    {
                        var text = $"<color=#4FAAFF>{tile.GetType().Name}</color>\n";
                        // Each "/" in the analytics path is followed by a newline, so every path
                        // segment gets its own line. The PreWrap style below keeps those line
                        // breaks.
                        text += $"<color=#EFE4B0>{tile.Analytics.AnalyticPath.Replace("/", "/\n")}</color>";

                        var highlightElement = new Label
                        {
                            name = "DebugHighlight",
                            text = text,

                            style =
                            {
                                backgroundColor = (Color)new Color32(17, 7, 40, (byte)(255 * 0.79f)),
                                position = Position.Absolute,
                                right = 0,
                                top = 0,
                                left = 0,
                                borderBottomLeftRadius = 8,
                                borderBottomRightRadius = 8,
                                paddingLeft = 8,
                                paddingRight = 8,
                                paddingTop = 4,
                                paddingBottom = 4,
                                whiteSpace = WhiteSpace.PreWrap,
                                unityTextAlign = TextAnchor.UpperRight,
                            }
                        };

                        highlightElement.AddToClassList("debug-highlight", "default", "bold16", "rich-text-label");
                        highlightElement.pickingMode = PickingMode.Ignore;

                        visualElement.Add(highlightElement);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an address to a portal link by checking its first component against known screen
        /// names. Each branch joins RidersPortalUrl, a path segment and the id parameter that
        /// screen is expected to carry. Returns null for unknown screens, which hides the Link
        /// button.
        /// </summary>
        RemoteAppAction? TryToCreateWeblink(IAddressable? address)
        {
            if (address == null)
            {
                return null;
            }

            var screenType = address.Components?.FirstOrDefault();
            // A missing parameter collection becomes an empty dictionary, so the lookups below run
            // against an empty set instead of null.
            var parameters = address.Parameters?.AsDictionary() ?? new Dictionary<string, object>();

            if (screenType == "RouteDetailScreen")
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/route/{parameters["route-id"]}");
            }

            if (screenType == "ChallengeDetailScreen")
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/challenges/{parameters["challenge-id"]}");
            }

            if (screenType == "TrainingPlanDetailScreen")
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/training-plans/{parameters["training-plan-id"]}");
            }

            if (screenType == "EventInvitationDetailScreen")
            {
                // The invitation link goes to the events list and does not use a parameter.
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/events");
            }

            if (screenType == "EventDetailScreen")
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/events/{parameters["event-id"]}");
            }

            if (screenType == "WorkoutDetailScreen")
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/workouts/{parameters["workout-id"]}");
            }

            // Club screens are recognised by their address type, not by name, and take the id from
            // the typed ClubId property.
            if (address is Sydenor.Backend.Social.Content.ClubDetailScreenAddress club)
            {
                return new RemoteAppAction($"{AppConfig.Services.RidersPortalUrl}/clubs/{club.ClubId}");
            }

            return null;
        }

        /// <summary>
        /// Describes whichever limits exist. Example: min 800x600 and max 3840x2160 give "Clamped
        /// between 800x600 - 3840x2160". With no limits it returns an empty string, so the info
        /// label ends right after the resolution.
        /// </summary>
        string GetResolutionLimitsDescription(IScaling iss)
        {
            var min = iss.MinimumReferenceResolution;
            var max = iss.MaximumReferenceResolution;

            if (min != null && max != null)
            {
                return $"Clamped between {min.Value.x}x{min.Value.y} - {max.Value.x}x{max.Value.y}";
            }

            if (min != null)
            {
                return $"Minimum {min.Value.x}x{min.Value.y}";
            }

            if (max != null)
            {
                return $"Maximum {max.Value.x}x{max.Value.y}";
            }

            return "";
        }
    }
}
