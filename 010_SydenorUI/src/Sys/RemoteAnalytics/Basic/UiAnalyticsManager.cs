/*
 * Builds UI analytics events (screen views, tile views and interactions) and sends them through
 * collectors taken from the injected analytics event manager. Each public method gets a view or
 * interaction collector and fills it from one of these sources: a view's analytic path, its
 * nearest addressable parent, the UI Toolkit screen that hosts an element, or ids passed in. It
 * then sends the collector. The MonoBehaviour-based Send methods start the send with AsyncCall and
 * return at once, while Fire and FireAnalytics return the send task so callers can await it.
 * Failures inside the send paths are logged as warnings and not rethrown, and tile views go out
 * only while the AnalyticTilePath feature flag is on.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.FeatureFlags;
using Sydenor.UI.Common.Content.SwimLane;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Model;
using PeldaRia.UI.Analytics.Basic;
using PeldaRia.Utils.Threading;
using NLog;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.RemoteAnalytics.Basic
{
    /// <summary>
    /// Tells JetBrains code analysis that the type is used even though nothing in this file
    /// constructs it.
    /// </summary>
    [UsedImplicitly]
    public class UiAnalyticsManager : IUiAnalyticsManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Platform markers removed from names in SendScreenView(string), so that platform variants
        /// of a screen report under one name; for example "SettingsMobile" becomes "Settings".
        /// </summary>
        private const string MobilePostFix = "Mobile";
        private const string DesktopPostFix = "Desktop";
        /// <summary>
        /// Replace removes every occurrence anywhere in the name, not only at the end, so
        /// "MobileShopMobile" becomes "Shop".
        /// </summary>
        private const string AppleTvPostFix = "AppleTv";

        /// <summary>
        /// Node limit passed to GetAnalyticsPath and GetParentAnalyticsPath when an interaction's
        /// transform path is built.
        /// </summary>
        private const int MaxNodeCount = 3;
        private readonly IAnalyticEventManager analyticEventManager;
        private readonly IFeatureFlagManager featureFlagManager;

        public UiAnalyticsManager(IAnalyticEventManager analyticEventManager, IFeatureFlagManager featureFlagManager)
        {
            this.analyticEventManager = analyticEventManager;
            this.featureFlagManager = featureFlagManager;
        }

        /// <summary>
        /// Every send method asks for a collector here and configures it fully before sending; the
        /// collector is never kept in a field.
        /// </summary>
        public ScreenViewAnalyticsEventDataCollector CreateViewDataCollector()
        {
            return analyticEventManager.CreateEventDataCollector<ScreenViewAnalyticsEventDataCollector>();
        }

        public InteractionAnalyticsEventDataCollector CreateInteractionDataCollector()
        {
            return analyticEventManager.CreateEventDataCollector<InteractionAnalyticsEventDataCollector>();
        }

        public void SendTileView(TileContainerView tileView)
        {
            try
            {
                // With the flag off this returns without sending anything. The parent path is null
                // when the tile has no addressable parent, and the private overload then sends
                // null parent data.
                if (featureFlagManager.GetBool(FeatureFlag.AnalyticTilePath))
                {
                    SendTileView(
                        tileView.AnalyticPath,
                        tileView.GetParentAddressableAnalyticsView()?.AnalyticPath,
                        tileView.RowIndex, tileView.ColumnIndex);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send screen view event for tile, cause: {Cause}", e.Message);
            }
        }

        public void SendView<T>(T addressableView) where T : MonoBehaviour, IAddressableAnalyticView
        {
            try
            {
                var view = CreateViewDataCollector();
                // AnalyticPath is dereferenced with no check, so a view with no path fails here
                // and the failure ends in the warning below.
                view.WithName(addressableView.AnalyticPath!.AnalyticPath)
                    .WithId(addressableView.AnalyticPath.Id)
                    .WithType(addressableView.AnalyticPath.AnalyticViewType);
                // Screens carry no parent info; every other view type attaches its parent's id and
                // path, but only when an addressable parent is found.
                if (addressableView.AnalyticPath.AnalyticViewType != AnalyticsComponentType.Screen)
                {
                    var parent = addressableView.GetParentAddressableAnalyticsView();
                    if (parent != null)
                    {
                        view.WithParentScreenId(parent.AnalyticPath.Id)
                            .WithParentScreenPath(parent.AnalyticPath.AnalyticPath);
                    }
                }

                // AsyncCall starts the send without awaiting it. The surrounding try only catches
                // exceptions raised before the task is handed over; later failures are handled by
                // AsyncCall.
                view.SendAsync().AsyncCall();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send screen view event for screen, cause: {Cause}", e.Message);
            }
        }

        public void SendScreenView(IAddressableViewAnalyticsData namedViewAnalyticsData)
        {
            try
            {
                CreateViewDataCollector()
                    .WithName(namedViewAnalyticsData.AnalyticPath)
                    .WithId(namedViewAnalyticsData.Id)
                    .WithType(namedViewAnalyticsData.AnalyticViewType)
                    .SendAsync()
                    .AsyncCall();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send screen view event for screen, cause: {Cause}", e.Message);
            }
        }

        public void SendScreenView(string name)
        {
            try
            {
                // A null or empty name sends nothing and logs nothing.
                if (!string.IsNullOrEmpty(name))
                {
                    CreateViewDataCollector()
                        .WithName(name.Replace(MobilePostFix, string.Empty)
                            .Replace(DesktopPostFix, string.Empty)
                            .Replace(AppleTvPostFix, string.Empty))
                        .WithType(AnalyticsComponentType.Screen)
                        .SendAsync()
                        .AsyncCall();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send screen view event for screen, cause: {Cause}", e.Message);
            }
        }
        
        public void SendAddressableInteraction<T>(T view, string? interactionName = null, string? status = null,
            bool viewNameInclude = false) where T : MonoBehaviour, IAddressableAnalyticView
        {
            try
            {
                // Inactive or disabled views report no interactions.
                if (!view.isActiveAndEnabled)
                {
                    return;
                }

                // The view is addressable itself, so it serves both as the transform source and as
                // the analytics data.
                SendAddressableInteractionInternal(view, view, interactionName, status, viewNameInclude);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event, cause: {Cause}", e.Message);
            }
        }
        
        public void SendInteraction<T>(T view, string? interactionName = null, string? status = null) where T : MonoBehaviour
        {
            try
            {
                if (!view.isActiveAndEnabled)
                {
                    return;
                }

                // A plain MonoBehaviour borrows the analytics data of its nearest addressable
                // ancestor; without one, the interaction is dropped silently.
                var analyticsData = view.GetParentAddressableAnalyticsView();
                if (analyticsData != null)
                {
                    SendAddressableInteractionInternal(view, analyticsData, interactionName, status);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event, cause: {Cause}", e.Message);
            }
        }

        /// <summary>
        /// Has its own try/catch, so a failure is logged here even though both callers also catch.
        /// </summary>
        private void SendAddressableInteractionInternal(MonoBehaviour view, IAddressableAnalyticView analyticsData,
            string? interactionName, string? status, bool viewNameInclude = false)
        {
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                // viewNameInclude chooses GetAnalyticsPath over GetParentAnalyticsPath on the
                // view's transform; both paths are capped by MaxNodeCount.
                interactionCollector.WithAddressable(analyticsData,
                    viewNameInclude ? view.transform.GetAnalyticsPath(MaxNodeCount) : view.transform.GetParentAnalyticsPath(MaxNodeCount));
                // For anything that is not a screen, the parent addressable looked up from the
                // view is attached; that lookup can return null.
                if (analyticsData.AnalyticPath.AnalyticViewType != AnalyticsComponentType.Screen)
                {
                    interactionCollector
                        .WithParentAddressable(view.GetParentAddressableAnalyticsView());
                }

                // Only Tile-typed data is reported as a tile element; every other type, screens
                // included, is reported as a button.
                if (analyticsData.AnalyticPath.AnalyticViewType == AnalyticsComponentType.Tile)
                {
                    interactionCollector.WithTileElementType();
                }
                else
                {
                    interactionCollector.WithButtonElementType();
                }

                // With no interactionName, the GameObject's name becomes the button name; a null
                // status is passed through unchanged.
                interactionCollector.WithButtonName(interactionName ?? view.name).WithButtonStatus(status);

                interactionCollector.SendAsync().AsyncCall();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event, cause: {Cause}", e.Message);
            }
        }
        
        /// <summary>
        /// Called only by the public SendTileView after the flag check. A null parentData gives a
        /// null parent path and a null parent id.
        /// </summary>
        private void SendTileView(IAddressableViewAnalyticsData namedViewAnalyticsData,
            IAddressableViewAnalyticsData? parentData, int rowIndex, int columnIndex)
        {
            try
            {
                CreateViewDataCollector()
                    .WithName(namedViewAnalyticsData.AnalyticPath)
                    .WithType(namedViewAnalyticsData.AnalyticViewType)
                    .WithRowIndex(rowIndex)
                    .WithParentScreenPath(parentData?.AnalyticPath)
                    .WithParentScreenId(parentData?.Id)
                    .WithId(namedViewAnalyticsData.Id)
                    .WithColumnIndex(columnIndex)
                    .SendAsync()
                    .AsyncCall();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send screen view event for tile, cause: {Cause}", e.Message);
            }
        }

        /// <summary>
        /// Returns the send task and awaits it, so failures of the send itself are caught here,
        /// unlike in the AsyncCall-based methods.
        /// </summary>
        public async Task Fire(string uiId, string interactionId)
        {
            try
            {
                await CreateInteractionDataCollector()
                    .WithUid(uiId)
                    .WithInteractionId(interactionId)
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event, cause: {Cause}", e.Message);
            }
        }

        /// <summary>
        /// An interaction with ids of its own, sent with the screen it happened on (when there is one).
        /// </summary>
        public async Task FireAnalytics(string uiId, string interactionId, UitkScreen screen)
        {
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                // With no screen, the event carries only the two ids and no addressable context.
                if (screen != null)
                {
                    interactionCollector.WithAddressable(screen.ScreenAnalytics, screen.AnalyticName);
                }

                await interactionCollector
                    .WithUid(uiId)
                    .WithInteractionId(interactionId)
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event, cause: {Cause}", e.Message);
            }
        }

        public async Task FireAnalytics(Button button, string? analyticsName = null)
        {
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                // The screen is found from the panel the button belongs to; when none is found,
                // only the button name is sent.
                var screen = UitkScreen.GetScreen(button.panel);
                if (screen != null)
                {
                    interactionCollector.WithAddressable(screen.ScreenAnalytics, screen.AnalyticName);
                }
                
                await interactionCollector
                    .WithButtonName(analyticsName ?? button.name)
                    .WithAlwaysIncludeButtonName(true)
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event for button, cause: {Cause}", e.Message);
            }
        }

        public async Task FireAnalytics(Toggle toggle, bool newValue, string? analyticsName = null)
        {
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                var screen=  UitkScreen.GetScreen(toggle.panel);
                // Reports the element type "toggle" and a status of "on" or "off" taken from the
                // new value, with the toggle's name as the default name.
                if (screen is not null)
                {
                    interactionCollector.WithAddressable(screen.ScreenAnalytics, screen.AnalyticName);
                }
                
                await interactionCollector
                    .WithElementType("toggle")
                    .WithButtonName(analyticsName ?? toggle.name)
                    .WithButtonStatus(newValue ? "on" : "off")
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event for toggle, cause: {Cause}", e.Message);
            }
        }

        public async Task FireAnalytics(VisualElement ve, string? analyticsName = null)
        {
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                // Same shape as the Button overload, but it accepts any element and falls back to
                // the element's own name.
                var screen = UitkScreen.GetScreen(ve.panel);
                if (screen != null)
                {
                    interactionCollector.WithAddressable(screen.ScreenAnalytics, screen.AnalyticName);
                }
                
                await interactionCollector
                    .WithButtonName(analyticsName ?? ve.name)
                    .WithAlwaysIncludeButtonName(true)
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event for visual element, cause: {Cause}", e.Message);
            }
        }

        public async Task FireAnalytics(VisualElement ve, ITileAnalyticsData analyticsData)
        {
            // Missing analytics data is logged with the element's name and nothing is sent; this
            // check runs outside the try.
            if (analyticsData == null)
            {
                Log.Warn("Visual element without analytics set! [VM: {VeName}]", ve.name);
                return;
            }
            
            try
            {
                var interactionCollector = CreateInteractionDataCollector();
                // The same string is used as both uid and interaction id. With a screen named
                // "Home" and the path "Rail/Tile", both become "Home/Rail/Tile".
                if (analyticsData.IncludeParentAnalytics)
                {
                    var screen = UitkScreen.GetScreen(ve.panel);
                    var uid = analyticsData.AnalyticPath;
                    // When no screen is found, the uid falls back to the bare path, the same as
                    // the else branch below.
                    if (screen != null)
                        uid = $"{screen.AnalyticName}/{analyticsData.AnalyticPath}";
                    await interactionCollector
                        .WithUid(uid)
                        .WithInteractionId(uid)
                        .SendAsync();
                }
                else
                {
                    await interactionCollector
                        .WithUid(analyticsData.AnalyticPath)
                        .WithInteractionId(analyticsData.AnalyticPath)
                        .SendAsync();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send interaction event for visual element, cause: {Cause}", e.Message);
            }
        }

        public async Task FireViewAnalytics(VisualElement ve, ITileAnalyticsData? analyticsData)
        {
            // The flag is checked first, so while it is off even missing analytics data returns
            // without a warning.
            if (!featureFlagManager.GetBool(FeatureFlag.AnalyticTilePath))
            {
                return;
            }
            
            if (analyticsData == null)
            {
                Log.Warn("Visual element without analytics set! [VM: {VeName}]", ve.name);
                return;
            }
            
            try
            {
                // Stays at (0,0) when no ancestor reports a position, so an unplaced tile reads as
                // row 0, column 0.
                var pos = new Vector2Int(0, 0);
                // Walks up from the direct parent. At each level the element itself is tested
                // before its userData, and the first IOrderableTileOwner found supplies the
                // position; x is used as the column and y as the row.
                for (var p = ve.parent; p != null; p = p.parent)
                {
                    if (p is IOrderableTileOwner o)
                    {
                        pos = o.GetTilePosition(ve);
                        break;
                    }
                    if (p.userData is IOrderableTileOwner u)
                    {
                        pos = u.GetTilePosition(ve);
                        break;
                    }
                }
                
                var viewCollector = CreateViewDataCollector();
                // Only the screen's AnalyticName is added, as the parent path, and it is null when
                // no screen is found; neither branch sets a parent id.
                if (analyticsData.IncludeParentAnalytics)
                {
                    var screen = UitkScreen.GetScreen(ve.panel);
                    await viewCollector
                        .WithId(analyticsData.Id)
                        .WithName(analyticsData.AnalyticPath)
                        .WithType(AnalyticsComponentType.Tile)
                        .WithParentScreenPath(screen?.AnalyticName)
                        .WithRowIndex(pos.y)
                        .WithColumnIndex(pos.x)
                        .SendAsync();
                }
                else
                {
                    await viewCollector
                        .WithId(analyticsData.Id)
                        .WithName(analyticsData.AnalyticPath)
                        .WithType(AnalyticsComponentType.Tile)
                        .WithRowIndex(pos.y)
                        .WithColumnIndex(pos.x)
                        .SendAsync();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot send view event for visual element, cause: {Cause}", e.Message);
            }
        }
    }
}
