/*
 * Drives a search screen: one provider per search type runs the queries, and the controller
 * reports each outcome to the view through the StateChanged callback. SetSearchType builds the
 * provider and marks the screen uninitialised, and the next OnAppear runs Init. Init loads the
 * provider's tags off the main thread and then calls Reload. Every filter change also goes through
 * Reload, which cancels the previous search and starts LoadAsync. TryLoadMore appends later pages
 * with LoadMoreAsync. The cts field is shared by both loads and stays non-null while a load is in
 * flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Workout.Search.FilterPanel;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Search
{
    public class SearchScreenController : UitkScreenController
    {
        /// <summary>
        /// Reported through StateChanged. Only PromoResultsReady and ResultsReady carry tiles to
        /// add. Every other state is sent with a default Results.
        /// </summary>
        public enum ContentState
        {
            Searching,
            MoreCharacters,
            NoOfficialResults,
            NoResults,
            Error,
            PromoResultsReady,
            ResultsReady
        }
        
        /// <summary>
        /// A default Results, as sent with Searching, MoreCharacters and Error, has a null
        /// TileModels list, so a listener must check the state before reading the tiles.
        /// </summary>
        public readonly struct Results
        {
            public readonly List<BaseTileViewModel> TileModels;
            /// <summary>
            /// True for load-more pages. TileModels then holds only the newly fetched tiles, to be
            /// appended to those already shown.
            /// </summary>
            public readonly bool Incremental;
            public readonly int? TotalCount;
            public readonly string ResultsHeaderTitle;
        
            public Results(List<BaseTileViewModel> tileModels, bool incremental = false, int? totalCount = null, string resultsHeaderTitle = null)
            {
                TileModels = tileModels;
                Incremental = incremental;
                TotalCount = totalCount;
                ResultsHeaderTitle = resultsHeaderTitle;
            }
        }
        
        /// <summary>
        /// Page size for both the first query and each load-more query. A page that comes back full
        /// is taken to mean more may follow.
        /// </summary>
        public const int LoadLimit = 48;

        /// <summary>
        /// Replaced by each Reload and set to null by a load's finally block when that load is the
        /// latest one. Non-null therefore means a search is running or pending, and TryLoadMore
        /// waits.
        /// </summary>
        private CancellationTokenSource cts = new();
        /// <summary>
        /// Every tile shown so far. Its count is the offset for the next load-more query.
        /// </summary>
        private List<BaseTileViewModel> loadedTiles;
        private bool canLoadMore;

        private ISearchFilterData currentFilter;
        public ISearchFilterData CurrentFilter
        {
            get => currentFilter;
            set
            {
                // Setting an equal filter does nothing, so re-applying the same filter starts no
                // new search.
                if (Equals(value, currentFilter))
                    return;
                
                currentFilter = value;
                Reload();
            }
        }

        private SearchControllerProvider searchProvider;

        public Action<ContentState, Results> StateChanged { get; set; }
        public Action<IReadOnlyList<SearchTagGroup>> TagsLoaded { get; set; }
        public Action<ISearchFilterData> PanelFilterApplied { get; set; }

        private bool initialized;
        
        public void SetSearchType(SearchScreenType type, string selectionId, string initialAuthorFilterFuid)
        {
            // The old filter belongs to the previous type's provider. It is cleared through the
            // field, not the property, so no Reload is started.
            if (searchProvider != null)
            {
                currentFilter = null;
                searchProvider = null;
            }
            
            // Every provider reads and writes the filter through CurrentFilter, so a filter set by
            // a provider triggers Reload like one set by the view.
            searchProvider = type switch
            {
                SearchScreenType.Route => new RouteSearchControllerProvider(
                    () => CurrentFilter,
                    filter => CurrentFilter = filter,
                    tags => TagsLoaded?.Invoke(tags)
                ),
                SearchScreenType.Workout => new WorkoutSearchControllerProvider(
                    () => CurrentFilter,
                    filter => CurrentFilter = filter,
                    tags => TagsLoaded?.Invoke(tags)
                ),
                SearchScreenType.Club => new ClubSearchControllerProvider(
                    () => CurrentFilter,
                    filter => CurrentFilter = filter,
                    tags => TagsLoaded?.Invoke(tags)
                ),
                SearchScreenType.Community => new CommunitySearchControllerProvider(
                    () => CurrentFilter,
                    filter => CurrentFilter = filter,
                    tags => TagsLoaded?.Invoke(tags)
                ),
                SearchScreenType.Event => new EventSearchControllerProvider(
                    () => CurrentFilter,
                    filter => CurrentFilter = filter,
                    tags => TagsLoaded?.Invoke(tags)
                ),
                _ => throw new ArgumentOutOfRangeException(nameof(type), $"Unsupported search screen type {type}")
            };

            searchProvider.SelectionId = selectionId;
            searchProvider.InitialAuthorFuid = initialAuthorFilterFuid;
            
            // The new provider is not initialised yet, so Reload does nothing until Init has run
            // for it. Every address change ends with an OnAppear (the screen is pushed or popped
            // to), and that OnAppear runs Init.
            initialized = false;
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            
            // Initialises the screen on the first appearance and after a change of type; any
            // other appearance finds it initialised.
            if (initialized)
                return;
            
            // An uninitialised screen with no provider means SetSearchType was never called before
            // the screen appeared.
            if (searchProvider == null)
                throw new InvalidOperationException("Search type not set before pushing the screen!");
            
            Init().AsyncCall();
        }

        public void Reload()
        {
            // not yet initialized, will be called again when Init finishes
            if (!initialized)
                return;
            
            // Cancelling makes any running LoadAsync drop its results, because it checks its token
            // after returning to the main thread.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();

            CancellationToken ct = cts.Token;

            // Text of one or two characters is too short to search, for example "ab" gives
            // MoreCharacters. Empty text still searches, as does "abc" with its three characters.
            int textLength = CurrentFilter.SearchedText.Length;
            if (textLength > 0 && textLength < 3)
            {
                // The new token source stays set here, so TryLoadMore stays blocked until a later
                // search completes.
                StateChanged?.Invoke(ContentState.MoreCharacters, new Results());
                return;
            }
            
            StateChanged?.Invoke(ContentState.Searching, new Results());
            LoadAsync(ct).AsyncCall();
        }

        public void TryLoadMore()
        {
            // Runs only when no search is in flight and the last page was full. A load-more
            // started here also blocks further calls until its finally clears cts.
            if (cts != null || !canLoadMore)
                return;

            cts = new CancellationTokenSource();
            CancellationToken ct = cts.Token;
            
            LoadMoreAsync(ct).AsyncCall();
        }

        public void ShowFilterPanel()
        {
            // The panel reports the chosen filter back. Setting CurrentFilter starts the Reload
            // before PanelFilterApplied tells listeners.
            searchProvider?.ShowFilterPanel(x =>
            {
                // No new filter applied
                if (Equals(x, currentFilter))
                    return;
                
                CurrentFilter = x;
                PanelFilterApplied?.Invoke(x);
            });
        }

        public (string title, string link, Action onClick, Func<Task> onClickAsync) TitleLinkButton()
        {
            if (searchProvider == null)
                throw new InvalidOperationException("Search type not set");
            
            return searchProvider.TitleLinkButton();
        }

        private async Task Init()
        {
            if (searchProvider == null)
                throw new InvalidOperationException("Search type not set");

            try
            {
                // This token is cancelled when the screen object is destroyed. That lets a slow
                // provider Init end without touching a destroyed screen.
                var lifeTimeCt = destroyCancellationToken;
                
                StateChanged?.Invoke(ContentState.Searching, new Results());

                // The provider's Init may set the filter through the CurrentFilter setter. That
                // Reload returns at once because initialized is still false. The real search
                // starts from the Reload call below.
                await Awaitable.BackgroundThreadAsync();
                
                await searchProvider.Init(lifeTimeCt);
                
                await Awaitable.MainThreadAsync();
                // If the screen was destroyed during Init, this throw lands in the
                // OperationCanceledException handler, and no state is reported.
                lifeTimeCt.ThrowIfCancellationRequested();

                TagsLoaded?.Invoke(searchProvider.Tags);
                
                initialized = true;
            
                // The current filter could be default or a filter from a previous instance of this screen
                Reload();
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                Log.Error(ex, "Error during search init");
                
                // The failure may have happened on the background thread, so the Error state is
                // sent only after switching back to the main thread.
                await Awaitable.MainThreadAsync();
                
                StateChanged?.Invoke(ContentState.Error, new Results());                
            }
        }
        
        private async Task LoadAsync(CancellationToken ct)
        {
            SearchControllerProvider provider = searchProvider ?? throw new InvalidOperationException("Search type not set");
            
            try
            {
                Results result;
                
                try
                {
                    await Awaitable.BackgroundThreadAsync();
                    
                    result = await provider.RunSearchAsync(ct);

                    await Awaitable.MainThreadAsync();
                    // A newer Reload has cancelled this token. Its own search owns the state, so
                    // these results are dropped.
                    if (ct.IsCancellationRequested)
                        return;

                    loadedTiles = result.TileModels.OfType<BaseTileViewModel>().ToList();
                    // More pages are offered only when the provider reported a total and the page
                    // was full. For example, 48 tiles with a total allows load-more, while 30
                    // tiles, or 48 with no total, does not.
                    canLoadMore = result.TotalCount != null && loadedTiles.Count >= LoadLimit;

                    // An empty result is NoOfficialResults when the filter can still be widened,
                    // otherwise NoResults. Non-empty results are PromoResultsReady for the default
                    // filter and ResultsReady for any other.
                    if (result.TileModels.Count == 0)
                    {
                        if (CurrentFilter.CanBeExtended)
                        {
                            StateChanged?.Invoke(ContentState.NoOfficialResults, result);                            
                        }
                        else
                        { 
                            StateChanged?.Invoke(ContentState.NoResults, result);
                        }
                    }
                    else if(CurrentFilter.IsDefault)
                        StateChanged?.Invoke(ContentState.PromoResultsReady, result);
                    else
                       StateChanged?.Invoke(ContentState.ResultsReady, result);
                }
                catch (OperationCanceledException)
                {
                    // ignore
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error during search load {ControllerType}", provider.GetType().Name);

                    await Awaitable.MainThreadAsync();

                    StateChanged?.Invoke(ContentState.Error, new Results());
                }
            }
            finally
            {
                // Clears cts only if it still belongs to this load. A source created by a newer
                // Reload is left in place so its search keeps blocking TryLoadMore.
                if (cts != null && cts.Token == ct)
                    cts = null;
            }
        }
        
        private async Task LoadMoreAsync(CancellationToken ct)
        {
            SearchControllerProvider provider = searchProvider ?? throw new InvalidOperationException("Search type not set");
            
            if(!canLoadMore)
                return;
            
            // Cleared before the first await so a second call cannot request the same page twice.
            // It is set again only after a page arrives.
            canLoadMore = false;
            
            try
            {
                await Awaitable.BackgroundThreadAsync();
                
                // The offset is the number of tiles already loaded. For example, after one full
                // page, the next query asks for 48 items from offset 48.
                var result = (await provider.RunSearchMoreAsync(ct, loadedTiles.Count)).OfType<BaseTileViewModel>().ToList();
                
                await Awaitable.MainThreadAsync();
                if (ct.IsCancellationRequested)
                    return;
                
                loadedTiles.AddRange(result);
                // Only a full page allows another request. For example, 20 new tiles end load-more
                // until the next Reload.
                canLoadMore = result.Count >= LoadLimit;
                
                StateChanged?.Invoke(CurrentFilter.IsDefault ? ContentState.PromoResultsReady : ContentState.ResultsReady,
                    new Results(result, incremental: true));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error during search load more {ControllerType}", provider.GetType().Name);
            }
            finally
            {
                if (cts != null && cts.Token == ct)
                    cts = null;
            }
        }
    }

    public class WorkoutSearchControllerProvider : SearchControllerProvider
    {
        private readonly IWorkoutManager workoutManager;

        public WorkoutSearchControllerProvider(
            Func<ISearchFilterData> getFilter,
            Action<ISearchFilterData> setFilter,
            Action<IReadOnlyList<SearchTagGroup>> tagsLoaded)
            : base(getFilter, setFilter, tagsLoaded)
        {
            workoutManager = IoC.Get<IWorkoutManager>();
        }

        public WorkoutFilterData WorkoutFilter
        {
            // The cast assumes the screen's filter is a workout filter, which holds once Init has
            // set the default state.
            get => (WorkoutFilterData)GetFilter();
            set => SetFilter(value);
        }

        public override async Task Init(CancellationToken ct)
        {
            // Goes through the controller's CurrentFilter setter. During Init the resulting Reload
            // returns early because the controller is not yet initialised.
            WorkoutFilter = WorkoutFilterData.DefaultState;
            
            // Tags
            var tags = await workoutManager.GetTagsAsync(ct);
            
            // Tags is null when the manager returns no tag collection.
            Tags = tags?.ToList();
        }

        public override async Task<SearchScreenController.Results> RunSearchAsync(CancellationToken ct)
        {
            var result = await workoutManager.SearchAsync(
                new SearchQuery(WorkoutFilter, offset: 0, limit: SearchScreenController.LoadLimit), ct);

            ct.ThrowIfCancellationRequested();

            // A missing result is thrown as an exception, which LoadAsync turns into the Error
            // state.
            if (result?.Items == null)
                throw new Exception("Search workouts result is null or contains no items");

            return new SearchScreenController.Results(
                result.Items.OfType<BaseTileViewModel>().ToList(), 
                totalCount: result.TotalCount,
                resultsHeaderTitle:result.ResultsHeaderTitle);
        }
        
        public override async Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync(CancellationToken ct, int offset)
        {
            var result = await workoutManager.SearchAsync(new SearchQuery(WorkoutFilter, offset: offset, limit: SearchScreenController.LoadLimit), ct);

            if (result?.Items == null)
                throw new Exception("Search more workouts result is null or contains no items");

            return result.Items.OfType<BaseTileViewModel>().ToList();
        }
        
        public override void ShowFilterPanel(Action<ISearchFilterData> filterApplied)
        {
            // Pushes the workout filter overlay and hands it the current filter and the loaded
            // tags. The overlay's filter changes are passed straight to the controller's callback.
            var overlayScreen = 
                Screens.Push(new BasicScreenAddress(ScreenType.SearchWorkoutsFilterScreen)) as WorkoutFilterOverlayScreen;
            
            overlayScreen.SetFilterData(WorkoutFilter, new WorkoutFilterSetup()
            {
                Tags = Tags,
                DurationRange = (1, 180)
            });

            overlayScreen.OnFilterChanged = x => filterApplied(x);
        }
    }
}
