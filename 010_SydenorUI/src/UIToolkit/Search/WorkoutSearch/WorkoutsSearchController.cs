/*
 * Drives a workout search for the screen on this component from a WorkoutFilterData value. A
 * changed filter cancels any pending request and loads the first page of LoadLimit tiles.
 * TryLoadMore appends further pages at an offset equal to the tiles already loaded. Tag groups are
 * fetched once at start for the screen, and again each time the filter panel opens. The panel
 * reports its choice back through OnPanelApply, which flows into ApplySearchOptions and the
 * CurrentFilter setter. Requests run on a background thread and switch back to the main thread
 * before the screen is touched, and cts doubles as a busy flag that TryLoadMore requires to be
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using UnityEngine;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.Search;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Search;
using Sydenor.UI.Common;
using Sydenor.UI.Workout.Search.FilterPanel;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.UIToolkit.Search.WorkoutSearch
{
    using ScreenSystem = Sydenor.UI.Common.ScreenSystem;
    public class WorkoutsSearchController : UitkScreenController
    {
        private WorkoutSearchScreen screen;
        private List<BaseTileViewModel> loadedTiles;
        /// <summary>
        /// Starts at the default state; the setter compares with ==, so assigning an equal filter
        /// does not reload.
        /// </summary>
        private WorkoutFilterData currentFilter = WorkoutFilterData.DefaultState;
        private CancellationTokenSource cts = new CancellationTokenSource();
        private bool canLoadMore;
        private IWorkoutManager workoutManager;

        /// <summary>
        /// Page size; a page with at least this many tiles enables loading more.
        /// </summary>
        private const int LoadLimit = 48;

        public WorkoutFilterData CurrentFilter
        {
            get => currentFilter;
            set
            {
                if (value == currentFilter) return;
                currentFilter = value;
                Reload();
            }
        }

        public void Reload()
        {
            cts?.Cancel();
            // The old source is cancelled and replaced, so its pending load sees cancellation and
            // drops its results.
            cts = new CancellationTokenSource();

            var len = CurrentFilter.SearchedText.Length;
            // Uses a three-character minimum on the searched text: 1 or 2 characters only prompt
            // for more, while an empty text searches with the rest of the filter.
            if(len > 0 && len < 3)
            {
                screen.OnMoreCharacters();
                return;
            }
            
            screen.OnLoadingStart();
            LoadAsync(cts.Token).AsyncCall();
        }

        public void TryLoadMore()
        {
            // Starts only when idle, meaning a finished load cleared cts, and the last page was
            // full.
            if (cts != null || !canLoadMore) return;

            cts = new CancellationTokenSource();
            LoadMoreAsync(cts.Token).AsyncCall();
        }

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<WorkoutSearchScreen>();
            workoutManager = IoC.Get<IWorkoutManager>();
        }

        private void Start()
        {
            // Tags load independently of search results and are never cancelled; the null check
            // after the request covers the component being destroyed in the meantime.
            LoadTagsAsync().AsyncCall();
        }

        public void ShowFilterPanel()
        {
            ShowFilterPanelAsync().AsyncCall();
        }

        private async Task LoadTagsAsync()
        {
            await Awaitable.BackgroundThreadAsync();
            IReadOnlyList<SearchTagGroup> tags = await workoutManager.GetTagsAsync(default);
            await Awaitable.MainThreadAsync();
            if (screen == null) return;
            screen.SetTags(tags);
        }

        private async Task LoadAsync(CancellationToken ct)
        {
            try
            {
                await Awaitable.BackgroundThreadAsync();
                // Offset 0 with LoadLimit requests the first page, tiles 0 to 47.
                var searchResult = await workoutManager.SearchAsync(new SearchQuery(CurrentFilter, 0, LoadLimit), ct);
                await Awaitable.MainThreadAsync();
                if (ct.IsCancellationRequested || screen == null)
                {
                    return;
                }
                // A null result or null item list is reported as an error, unlike LoadMoreAsync,
                // which ignores it.
                if (searchResult?.Items == null)
                {
                    screen.OnLoadError();
                    return;
                }
                loadedTiles = searchResult.Items.OfType<BaseTileViewModel>().ToList();
                canLoadMore = loadedTiles.Count >= LoadLimit;
                // The header title is passed only for the first page; appended pages pass null.
                screen.TilesLoaded(loadedTiles, false, searchResult.ResultsHeaderTitle);
            }
            catch(OperationCanceledException)
            {
                // do nothing
            }
            catch (Exception e)
            {
                Log.Error(e, "Error during workout search load");
                await Awaitable.MainThreadAsync();
                if (screen != null)
                {
                    screen.OnLoadError();
                }
            }
            finally
            {
                // Clears cts only if it is still the source that issued this token, so an older
                // load finishing late cannot clear a newer Reload's source.
                if (cts != null && cts.Token == ct) cts = null;
            }
        }

        private async Task LoadMoreAsync(CancellationToken ct)
        {
            if (!canLoadMore) return;

            try
            {
                await Awaitable.BackgroundThreadAsync();
                // The offset is the tile count so far; after one full page of 48, the next request
                // starts at 48.
                var searchResult = await workoutManager.SearchAsync(new SearchQuery(CurrentFilter, loadedTiles.Count, LoadLimit), ct);
                await Awaitable.MainThreadAsync();

                if (ct.IsCancellationRequested || screen == null || searchResult?.Items == null) return;

                var newItems = searchResult.Items.OfType<BaseTileViewModel>().ToList();
                loadedTiles.AddRange(newItems);
                // Based on this page alone: 48 new tiles allow another request, and fewer stop
                // paging.
                canLoadMore = newItems.Count >= LoadLimit;

                screen.TilesLoaded(loadedTiles, true, null);
            }
            catch (Exception)
            {
                //ignored
            }
            finally
            {
                // Paging failures are swallowed without an error on screen. This step still clears
                // a current cts, and canLoadMore is unchanged, so a later TryLoadMore can retry.
                if (cts != null && cts.Token == ct) cts = null;
            }
        }

        private async Task ShowFilterPanelAsync()
        {
            await Awaitable.BackgroundThreadAsync();
            IReadOnlyList<SearchTagGroup> tags = await workoutManager.GetTagsAsync(default);
            await Awaitable.MainThreadAsync();
            
            if (screen == null) return;
            // The pushed screen is cast to the filter overlay, then seeded with the current filter
            // and the freshly fetched tags.
            var vm =
                ScreenSystem.Screens.Push(new BasicScreenAddress(ScreenType.SearchWorkoutsFilterScreen)) as
                    WorkoutFilterOverlayScreen;
            
            vm.SetFilterData(CurrentFilter, new WorkoutFilterSetup
            {
                Tags = tags,
                DurationRange = (1, 180),
            });
            // Filters applied in the panel come back through OnPanelApply.
            vm.OnFilterChanged = OnPanelApply;
        }

        private void OnPanelApply(WorkoutFilterData filter)
        {
            if (filter == CurrentFilter) return;
            // Syncs the screen's own filter controls before the filter change triggers a reload
            // through ApplySearchOptions.
            screen.ApplyFiltersFromPanel(filter);
            ApplySearchOptions(filter);
        }

        public void ApplySearchOptions(ISearchFilterData filter)
        {
            WorkoutFilterData workoutFilterData;
            // Only WorkoutFilterData is accepted; any other ISearchFilterData, including null,
            // throws ArgumentException.
            if (filter is WorkoutFilterData data)
            {
                workoutFilterData = data;
            }
            else
            {
                throw new ArgumentException("Workout search accept only WorkoutFilterData");
            }

            // Equal filters return early; the CurrentFilter setter would also skip them.
            if(workoutFilterData == CurrentFilter) return;
            CurrentFilter = workoutFilterData;
        }
    }
}
