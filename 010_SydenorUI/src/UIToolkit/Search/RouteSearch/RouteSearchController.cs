/*
 * Drives a paged route search for a screen: changing the filter cancels any running search and
 * restarts it, and scrolling asks for more pages of 48 tiles. Each search moves to a background
 * thread for the route manager call, then back to the main thread before it touches the screen.
 * One cancellation source is shared by first-page and next-page loads, and while it is non-null no
 * next-page load starts. Filters come either from the screen or from a pushed filter panel, and
 * both paths end in the CurrentFilter setter, which calls Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.Workout.Command;
using PeldaRia.Utils.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public class RouteSearchController : UitkScreenController
    {
        /// <summary>
        /// Page size for both the first page and each further page; it is also the threshold that
        /// decides whether another page may exist.
        /// </summary>
        private const int LoadLimit = 48;

        private RouteSearchScreen screen;

        private List<BaseTileViewModel> loadedTiles;
        private RouteFilterData currentFilter = RouteFilterData.DefaultState;

        /// <summary>
        /// Set by each finished load and read by TryLoadMore and LoadMoreAsync to stop paging once
        /// a short page arrives.
        /// </summary>
        private bool canLoadMore;

        private IRouteManager routeManager;
        /// <summary>
        /// A non-null source marks a load as in flight. Both load methods set it back to null when
        /// they finish, unless a newer load has replaced it.
        /// </summary>
        private CancellationTokenSource cts = new();

        public string WorkoutSelectionId { get; set; }

        public RouteFilterData CurrentFilter
        {
            get => currentFilter;
            set
            {
                // An unchanged filter returns early, so assigning the same value does not restart
                // the search.
                if (value == currentFilter)
                {
                    return;
                }
                
                currentFilter = value;
                Reload();
            }
        }

        public void Reload()
        {
            // Cancelling first makes any older load drop its result after its await, so only the
            // newest search updates the screen.
            cts?.Cancel();
            cts = new CancellationTokenSource();

            var textLength = CurrentFilter.SearchedText.Length;

            // A text of one or two characters shows a prompt instead of searching; for example
            // "ab" gives the prompt, while "" or "abc" both run a search.
            if (textLength > 0 && textLength < 3)
            {
                screen.OnMoreCharacters();
            }
            else
            {
                screen.OnLoadingStart();
                LoadAsync(cts.Token).AsyncCall();
            }
        }

        public void TryLoadMore()
        {
            // Skips while any load is in flight or the last page was short, so next-page requests
            // from repeated scroll events do not overlap.
            if (cts != null || !canLoadMore)
                return;

            cts = new CancellationTokenSource();
            LoadMoreAsync(cts.Token).AsyncCall();
        }

        public void SetRouteForWorkout(int routeId)
        {
            if (WorkoutSelectionId == null)
            {
                Log.Error("Cannot set route for workout, no workout selection id provided.");
                return;
            }

            UIController.Instance.AppCommandDispatcher.Dispatch(new SelectRouteForWorkoutCommand(WorkoutSelectionId, routeId));
        }

        protected override void Awake()
        {
            base.Awake();
            // Both fields are set here and used by every later method, so Awake must run before
            // any load.
            screen = GetComponent<RouteSearchScreen>();
            routeManager = IoC.Get<IRouteManager>();
        }

        private void Start() => LoadTagsAsync().AsyncCall();

        public void ShowFilterPanel() => ShowFilterPanelAsync().AsyncCall();

        private async Task LoadTagsAsync()
        {
            await Awaitable.BackgroundThreadAsync();
            var tags = await routeManager.GetRouteSearchFilters();

            await Awaitable.MainThreadAsync();

            if (screen == null)
            {
                return;
            }

            screen.SetTags(tags);
        }

        private async Task LoadAsync(CancellationToken ct)
        {
            try
            {
                SearchQuery query = new(CurrentFilter, new()
                {
                    Offset = 0,
                    Limit = LoadLimit,
                });

                await Awaitable.BackgroundThreadAsync();

                SearchResult result = await routeManager.SearchAsync(query, WorkoutSelectionId, ct);

                await Awaitable.MainThreadAsync();

                // The token check drops results of a replaced search; the screen check covers a
                // destroyed Unity object, which compares equal to null.
                if (ct.IsCancellationRequested || screen == null)
                    return;

                if (result?.Items == null)
                {
                    screen.OnLoadError();
                    return;
                }

                loadedTiles = result.Items.OfType<BaseTileViewModel>().ToList();
                // Paging continues only when the backend reports a total and the page was full;
                // for example 48 tiles with a total allows paging, 30 tiles does not.
                canLoadMore = result.TotalCount.HasValue && loadedTiles.Count >= LoadLimit;

                screen.TilesLoaded(
                    loadedTiles,
                    false,
                    result.TotalCount,
                    result.ResultsHeaderTitle
                );
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error during route search load");
                await Awaitable.MainThreadAsync();

                if (screen != null)
                    screen.OnLoadError();
            }
            finally
            {
                // Clears the shared source only if it is still this load's, so a finished old load
                // cannot clear the source of a newer one.
                if (cts != null && cts.Token == ct)
                    cts = null;
            }
        }

        private async Task LoadMoreAsync(CancellationToken ct)
        {
            if (!canLoadMore)
                return;

            try
            {
                await Awaitable.BackgroundThreadAsync();
                
                SearchQuery query = new(CurrentFilter, new()
                {
                    Offset = loadedTiles.Count,
                    Limit = LoadLimit,
                });

                SearchResult result = await routeManager.SearchAsync(query, null, ct);

                await Awaitable.MainThreadAsync();

                if (ct.IsCancellationRequested || screen == null || result?.Items == null)
                    return;

                var newTilesModels = result.Items.OfType<BaseTileViewModel>().ToList();
                loadedTiles.AddRange(newTilesModels);

                // A page shorter than 48 ends paging; unlike the first load, the total count is
                // not consulted here.
                canLoadMore = newTilesModels.Count >= LoadLimit;

                screen.TilesLoaded(loadedTiles, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error during route search load more");
            }
            finally
            {
                if (cts != null && cts.Token == ct)
                    cts = null;
            }
        }

        private async Task ShowFilterPanelAsync()
        {
            await Awaitable.BackgroundThreadAsync();
            // Tags are fetched anew each time the panel opens.
            var tags = await routeManager.GetRouteSearchFilters();

            await Awaitable.MainThreadAsync();

            if (screen == null)
            {
                return;
            }

            var filtersScreen = UitkScreensManager.Instance.InstantiateScreen<RouteSearchFiltersScreen>();
            filtersScreen.Init(CurrentFilter, tags.Select(SearchTagGroup.FromRouteTagGroup).ToList());
            filtersScreen.FilterApplied += OnPanelApply;

            Screens.Push(filtersScreen);
        }

        private void OnPanelApply(RouteFilterData filter)
        {
            if (filter == CurrentFilter)
            {
                return;
            }
            
            // The screen's own filter controls are updated first, then ApplySearchOptions sets
            // CurrentFilter, whose setter runs Reload.
            screen.ApplyFiltersFromPanel(filter);
            ApplySearchOptions(filter);
        }

        public void ApplySearchOptions(ISearchFilterData filter)
        {
            if (filter is not RouteFilterData routeFilterData)
            {
                // Any filter type other than RouteFilterData is rejected with an exception.
                throw new ArgumentException("Route search accept only RouteFilterData");
            }

            if (routeFilterData == CurrentFilter)
            {
                return;
            }
                
            CurrentFilter = routeFilterData;
        }
    }
}
