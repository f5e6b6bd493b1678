/*
 * Shows the player's route segment trophies in a paged vertical list, with loading, error and
 * content views switched so that one of them shows at a time. LoadViews wires the list callbacks
 * and calls Reload, which fetches the first page off the main thread; when the list asks for more,
 * LoadMore requests the next page using the current item count as the offset. Both loads share one
 * CancellationTokenSource, so starting either cancels the one before, and Close cancels whichever
 * is running. The canLoadMore flag is cleared when a load starts and set again only when a full
 * page arrives, so pages are neither requested twice nor past the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Route;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.UI.RouteSegments;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.UserProfile
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class TrophiesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Page size for every request; a page of exactly this many items means more may follow (48
        /// returned sets canLoadMore, 30 returned clears it).
        /// </summary>
        private const int LoadItemLimit = 48;

        public override string AnalyticName => "trophies-screen";

        Vector2Int? IScaling.MinimumReferenceResolution => new(1500, 640);
        protected override bool ApplySafeLeftOffset=>true;
        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement content;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;
        private VerticalListView trophyList;
        private IRouteManager routeManager;

        /// <summary>
        /// Replaced on each Reload or LoadMore after the previous token is cancelled, so at most
        /// one load's results are applied.
        /// </summary>
        private CancellationTokenSource loadCts;
        private bool canLoadMore;

        protected override void LoadViews()
        {
            base.LoadViews();
            this.routeManager=IoC.Get<IRouteManager>();
            contentMenu = new(root.AssertQ("ContentMenu"), Close);
            statusBar = new(root.AssertQ("StatusBar"));
            content = root.AssertQ(className: "dynamic-content");
            error = root.AssertQ(className: "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(className: "dynamic-loading");
            // Constructed only for its effect on the button and scroll view; the instance is not
            // kept.
            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), root.AssertQ<ScrollView>("ScrollView"));

            trophyList = content.AssertQ<VerticalListView>();
            trophyList.RelativeRoot = root;
            trophyList.ScrollViewToObserve = root.AssertQ<ScrollView>();
            // ReScan runs after each new item element, as it does after every view switch.
            trophyList.OnItemCreate = item =>
            {
                AutomaticTranslation(item);
                ReScan();
            };
            // The cast holds because Data is only ever assigned trophy lists by Set.
            trophyList.OnItemBind = (item, data) => Bind(item, (RouteSegmentTrophy)data);
            trophyList.OnLoadMoreTrigger = LoadMore;

            tryAgainButton.Clicked(Reload);

            Reload();
        }

        public override void Close()
        {
            // A cancelled load sees the token and returns before touching any view.
            loadCts?.Cancel();
            base.Close();
        }

        public override void OnEscape() => Close();

        private async Task LoadDataAsync(CancellationToken ct = default)
        {
            // Cleared so that list triggers arriving while this fetch runs are ignored by
            // LoadMore.
            canLoadMore = false;

            List<RouteSegmentTrophy> trophies = null;
            // The request runs on a background thread; the method switches back to the main thread
            // before touching any element.
            await Awaitable.BackgroundThreadAsync();
            try
            {
                trophies = await this.routeManager.GetRouteSegmentTrophiesAsync(offset: 0, limit: LoadItemLimit, ct: ct);
            }
            catch (OperationCanceledException) { return; }
            catch (Exception e)
            {
                // A failure leaves trophies null, which shows the error view below; a cancellation
                // instead returns without changing the views.
                Log.Error(e, "Loading trophy list has failed");
            }

            await Awaitable.MainThreadAsync();

            // A null panel means the root is no longer attached, so the screen is gone and nothing
            // is drawn.
            if (root.panel == null || ct.IsCancellationRequested)
                return;

            if (trophies == null)
                ShowError();
            else
                Set(trophies, false);
        }

        /// <summary>
        /// A failed or empty page is only logged or dropped: the current list stays and canLoadMore
        /// stays false, so no more pages are asked for until Reload.
        /// </summary>
        private async Task LoadMoreAsync(CancellationToken ct = default)
        {
            canLoadMore = false;

            try
            {
                await Awaitable.BackgroundThreadAsync();
                // Offset is the number of items already held, e.g. 96 after two full pages of 48.
                var trophies = await this.routeManager.GetRouteSegmentTrophiesAsync(offset: trophyList.Data.Count, limit: LoadItemLimit, ct: ct);
                await Awaitable.MainThreadAsync();

                if (root.panel == null || ct.IsCancellationRequested || trophies.Count == 0)
                    return;

                Set(trophies, true);
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                Log.Error(e, "Loading more trophies has failed {Offset} + {Limit}", trophyList.Data.Count, LoadItemLimit);
            }
        }

        private void Reload()
        {
            // The loading view is shown before the fetch so the old content or error is hidden at
            // once.
            ShowLoading();
            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();
            LoadDataAsync(loadCts.Token).AsyncCall();
        }

        private void LoadMore()
        {
            // False while a load runs or after a short page, so repeated triggers from scrolling
            // request nothing.
            if (!canLoadMore)
                return;
            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();
            LoadMoreAsync(loadCts.Token).AsyncCall();
        }

        private void Set(List<RouteSegmentTrophy> data, bool additional)
        {
            canLoadMore = data.Count == LoadItemLimit;
            // Concat builds a new list that replaces Data rather than adding to the old one; if
            // Data is not a List of trophies, the new page replaces it.
            if (additional && trophyList.Data is List<RouteSegmentTrophy> array)
                trophyList.Data = array.Concat(data).ToList();
            else
                trophyList.Data = data;

            ShowContent();
        }

        /// <summary>
        /// Fills one list item from a trophy; each type class is switched on or off explicitly, so
        /// binding the same element again keeps only the current trophy's type.
        /// </summary>
        private void Bind(VisualElement trophyElement, RouteSegmentTrophy trophy)
        {
            VisualElement background = trophyElement.AssertQ("TrophyBackground");
            background.EnableInClassList("type-climb", trophy.Segment.Type == RouteSegmentType.Climb);
            background.EnableInClassList("type-sprint", trophy.Segment.Type == RouteSegmentType.Sprint);
            background.EnableInClassList("type-rolling", trophy.Segment.Type == RouteSegmentType.Rolling);

            var glow = trophyElement.AssertQ("Glow");
            glow.style.backgroundImage = RouteSegmentResources.GetTrophyGlowImage(trophy);
            var date = trophyElement.AssertQ<Label>("Date");
            date.text = trophy.RewardedAt.ToShortDateString();

            var trophyBg = trophyElement.AssertQ("TrophyImage");
            trophyBg.style.backgroundImage = RouteSegmentResources.GetTrophyImage(trophy);

            var nameBox = trophyElement.AssertQ("NameBox");
            var place = nameBox.AssertQ<Label>("Place");
            place.text = trophy.Title.ToUpper();
            var name = nameBox.AssertQ<Label>("Name");
            name.text = trophy.Segment.Name;
            var category = nameBox.AssertQ<Label>("Category");
            category.SetTextOrHide(trophy.Segment.ClimbCategory);

            var resultBox = trophyElement.AssertQ("ResultBox");
            var time = resultBox.AssertQ<Label>("Time");
            time.text = TimeFormatter.Format(trophy.TimeSeconds);

            var result = resultBox.AssertQ<Button>();
            // The leaderboard link's Process call is started asynchronously on click.
            result.AsyncClicked(trophy.LeaderboardUrl.Process);

            var routeBox = trophyElement.AssertQ("RouteBox");
            var routeName = routeBox.AssertQ<Label>("RouteName");
            routeName.text = trophy.RouteName;

            var routeButton = routeBox.AssertQ<Button>();
            // A trophy without a ride-again action makes the route button do nothing when clicked.
            routeButton.Clicked(() =>
            {
                var action = trophy.RideAgainAction;
                if (action == null) return;
                action.Process().AsyncCall();
            });
        }

        /// <summary>
        /// ShowError, ShowLoading and ShowContent each display one of the three views, hide the
        /// other two, then call ReScan.
        /// </summary>
        private void ShowError()
        {
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            ReScan();
        }

        private void ShowLoading()
        {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// Gamepad links depend on which view is shown: loading links only the status bar and
        /// content menu, error makes the retry button the default, and content links every item
        /// button.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, left: contentMenu);
                contentMenu.NestedNavigation(navigation, up: statusBar);
                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, down: tryAgainButton, left: contentMenu);
                contentMenu.NestedNavigation(navigation, up: statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation)
                    .Up(statusBar)
                    .Left(contentMenu);
                navigation.Default = tryAgainButton;
            }
            else
            {
                // Each button in every created item moves within the list first, falling back to
                // the content menu on the left and the status bar above.
                foreach (var item in trophyList.AllCreatedItems.SelectMany(x=>x.Query<Button>().ToList()))
                {
                    item.Navigation(navigation)
                        .Left(trophyList, contentMenu)
                        .Right(trophyList)
                        .Up(trophyList, statusBar)
                        .Down(trophyList);
                }
                statusBar.NestedNavigation(navigation, left: contentMenu, down: trophyList);
                // Up from the menu goes to the status bar, or to the content when the status bar
                // cannot take focus.
                contentMenu.NestedNavigation(navigation, up: statusBar.Or(content), down: trophyList);
            }
        }
    }
}
