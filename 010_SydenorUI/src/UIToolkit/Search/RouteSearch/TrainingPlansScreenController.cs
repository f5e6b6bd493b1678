/*
 * Drives the training plan search screen: it loads the tag categories once at start, keeps at most
 * one selected tag slug per category, and reloads the plan tiles whenever a selection changes.
 * Each load calls the manager on a background thread and returns to the main thread before
 * touching the screen. A load exits early if the screen is gone or its token was cancelled. Reload
 * cancels any running load and starts a new one with a fresh token, and ShowFilterPanel pushes a
 * filter screen whose callback feeds ApplyFilter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.TrainingPlan;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public class TrainingPlansScreenController : UitkScreenController
    {
        /// <summary>
        /// Page size for LoadMoreAsync: a page with at least this many tiles keeps loading more
        /// enabled.
        /// </summary>
        private const int LoadLimit = 48;

        private List<TagsContractData> filterTagCategories;
        /// <summary>
        /// Maps a category slug to its selected tag slug; a category with no entry is unfiltered.
        /// </summary>
        private readonly Dictionary<string, string> selectedTags = new();
        private TrainingPlansScreen screen;
        /// <summary>
        /// Holds the tiles currently shown. LoadAsync replaces the list, LoadMoreAsync appends to
        /// it, and the screen receives the whole list each time.
        /// </summary>
        private List<BaseTileViewModel> loadedTiles;
        private CancellationTokenSource cts = new CancellationTokenSource();
        private bool canLoadMore;
        private ITrainingPlanManager tpManager;

        public void Reload()
        {
            // Cancelling first makes an older load stop at its cancellation check, so it cannot
            // overwrite newer results.
            cts?.Cancel();
            cts = new CancellationTokenSource();
            screen.OnLoadingStart();
            SafeAsyncCallExtension.AsyncCall(LoadAsync(cts.Token));
        }

        public void TryLoadMore()
        {
            if (!canLoadMore) return;
            canLoadMore = false;
            cts = new CancellationTokenSource();
            SafeAsyncCallExtension.AsyncCall(LoadMoreAsync(cts.Token));
        }

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<TrainingPlansScreen>();
            tpManager = IoC.Get<ITrainingPlanManager>();
        }

        private void Start()
        {
            SafeAsyncCallExtension.AsyncCall(LoadTagsAsync());
        }

        private async System.Threading.Tasks.Task LoadTagsAsync()
        {
            await Awaitable.BackgroundThreadAsync();
            var tagCategories = await tpManager.GetTrainingPlanTagsAsync();
            await Awaitable.MainThreadAsync();
            // The controller may have been destroyed while waiting; Unity's null check on screen
            // then succeeds and nothing is set.
            if (screen == null) return;

            filterTagCategories = tagCategories;
            screen.SetTags(tagCategories);
        }

        private async System.Threading.Tasks.Task LoadAsync(CancellationToken ct)
        {
            try
            {
                await Awaitable.BackgroundThreadAsync();

                // Values from categories without a selection are skipped. For example, selections
                // "beginner" and "cycling" are sent as "beginner,cycling", in dictionary order.
                var tags = selectedTags.Values.Where(x => x != null).ToList();
                var tagsString = string.Join(",", tags);

                var result = await tpManager.GetTrainingPlansAsync(tagsString, ct);
                await Awaitable.MainThreadAsync();

                // A newer Reload may have cancelled this token while the request completed; if so,
                // these results are dropped.
                if (ct.IsCancellationRequested || screen == null) return;

                if (result == null)
                {
                    screen.OnLoadError();
                    return;
                }

                // Null entries in the response are skipped. Each plan is wrapped in a plan view
                // model and then in a tile view model.
                loadedTiles = result
                    .Where(x => x != null)
                    .Select(x => (BaseTileViewModel)new TrainingPlanTileViewModel(new TrainingPlanViewModel(x, null)))
                    .ToList();

                // A full load turns off loading more and passes false to TilesLoaded, where
                // LoadMoreAsync passes true.
                canLoadMore = false;
                screen.TilesLoaded(loadedTiles, false);
            }
            catch (System.OperationCanceledException) { }
            catch (System.Exception e)
            {
                Log.Error(e, "Error during training plan search load");
                // The exception may have come from the background part, so the code returns to the
                // main thread before notifying the screen.
                await Awaitable.MainThreadAsync();
                if (screen != null) screen.OnLoadError();
            }
        }

        private async System.Threading.Tasks.Task LoadMoreAsync(CancellationToken ct)
        {
            if (!canLoadMore) return;

            try
            {
                await Awaitable.BackgroundThreadAsync();

                var tags = selectedTags.Values.Where(x => x != null).ToList();
                var tagsString = string.Join(",", tags);

                var result = await tpManager.GetTrainingPlansAsync(tagsString, ct);
                await Awaitable.MainThreadAsync();

                // An empty page adds nothing and leaves canLoadMore unchanged.
                if (ct.IsCancellationRequested || screen == null || result.Count == 0) return;

                var newTiles = result
                    .Where(x => x != null)
                    .Select(x => (BaseTileViewModel)new TrainingPlanTileViewModel(new TrainingPlanViewModel(x, null)))
                    .ToList();

                loadedTiles.AddRange(newTiles);
                // For example, 48 new tiles keep loading more enabled, while 30 turn it off.
                canLoadMore = newTiles.Count >= LoadLimit;
                screen.TilesLoaded(loadedTiles, true);
            }
            catch (System.Exception e)
            {
                Log.Error(e, "Error during training plans load more");
            }
        }

        public void ShowFilterPanel(string categorySlug)
        {
            // The category is null when tags have not loaded yet or the slug is unknown, and it is
            // passed to the filter screen as it is.
            var category = filterTagCategories?.FirstOrDefault(g => g.Slug == categorySlug);
            // Opens the panel with the category's current selection, or with null when there is
            // none.
            var initialSlug = selectedTags.TryGetValue(categorySlug, out var current) ? current : null;

            var filterScreen = UitkScreensManager.Instance.InstantiateScreen<TrainingPlansFilterScreen>();
            filterScreen.Init(category, initialSlug, (selected) => ApplyFilter(categorySlug, selected));
            Screens.Push(filterScreen);
        }

        private void ApplyFilter(string categorySlug, string slug)
        {
            // Choosing the tag that is already selected does nothing, so no reload happens.
            if (selectedTags.TryGetValue(categorySlug, out var prev) && prev == slug) return;

            // A null slug clears this category's filter.
            if (slug == null)
                selectedTags.Remove(categorySlug);
            else
                selectedTags[categorySlug] = slug;

            Reload();

            // For each category, the panel receives its slug, whether it has a selection, and a
            // label. The label is the selected tag's name, or the category name when nothing is
            // selected or the tag is not found.
            var categories = filterTagCategories
                .Select(x =>
                {
                    var hasSelection = selectedTags.TryGetValue(x.Slug, out var tagSlug);
                    var displayName = hasSelection ? x.Tags.FirstOrDefault(t => t.Slug == tagSlug)?.Name : x.Name;
                    return (x.Slug, hasSelection, displayName ?? x.Name);
                })
                .ToList();

            screen.ApplyFiltersFromPanel(categories);
        }
    }
}
