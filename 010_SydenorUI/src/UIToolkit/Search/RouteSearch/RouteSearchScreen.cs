/*
 * Runs the route search screen: it finds its UI Toolkit elements, turns search text, filter-bar,
 * filter-panel and sort changes into new values of the controller's CurrentFilter, and shows what
 * the controller sends back. The controller reports progress through OnLoadingStart,
 * OnMoreCharacters, OnLoadError and TilesLoaded, and these switch the visible content panel
 * through a ContentState value. Scrolling near the end of a long list asks the controller for more
 * tiles. The controller is created in CreateController and LoadViews subscribes its methods, so it
 * must exist before views load. When a workout id is set, tile clicks assign a route to that
 * workout instead of their normal action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Search;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Search.Sort;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Navigation;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class RouteSearchScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Each state matches exactly one content panel in UpdateContentState; the two ready states
        /// differ only in which header is shown above the results.
        /// </summary>
        private enum ContentState
        {
            Searching,
            MoreCharacters,
            NoOfficialResults,
            NoResults,
            Error,
            PromoResultsReady,
            ResultsReady,
        }
        
        /// <summary>
        /// Assigned in CreateController and used by almost every method here, including event
        /// subscriptions in LoadViews.
        /// </summary>
        private RouteSearchController controller;
        
        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private TextFieldContainer searchField;
        private Button clearButton;
        private VisualElement filterBar;
        private RouteSearchFilterBar filters;
        private Button filterPanelButton;
        private VisualElement results;
        private VisualElement moreCharacters;
        private VisualElement noOfficialResults;
        private Button includeNonOfficialButton;
        private VisualElement noResults;
        private VisualElement searching;
        private VisualElement error;
        private VisualElement promoHeader;
        private Label promoLabel;
        private VisualElement resultsHeader;
        private Label resultsCount;
        private Button sortButton;
        
        
        
        public override string AnalyticName => "route-search";
        protected override bool ApplySafeLeftOffset => true;
        
        
        
        protected override UitkScreenController CreateController()
        {
            // Keeps the added component in a field so the screen can read and set its filter and
            // workout state directly.
            return controller= gameObject.AddComponent<RouteSearchController>();
        }

        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// Sets the workout id before Reload so that tiles built from that reload get the workout
        /// click actions in AddTile; the content menu's compact mode closes this screen.
        /// </summary>
        public void SetForWorkoutSelection(string workoutId)
        {
            contentMenu.SetCompactMode(Close);
            controller.WorkoutSelectionId = workoutId;
            controller.Reload();
        }

        public void SetInitialUserFilter(string userFirebaseUid)
        {
            // Starts from the default filter with community routes on and only this one author,
            // since an author's routes may not be official ones.
            RouteFilterData initialFilter = RouteFilterData.DefaultState.WithCommunityRoutes(true)
                .With(authors: new List<string> { userFirebaseUid });

            // Only stores the filter and does not reload; the next load, such as the Reload at the
            // end of LoadViews, uses it.
            controller.CurrentFilter = initialFilter;
        }

        
        
        protected override void LoadViews()
        {
            base.LoadViews();
            
            contentMenu = new ContentMenu( 
                root.AssertQ("ContentMenu"),
                Close);
            
            statusBar = new StatusBar(
                root.AssertQ("StatusBar")
            );
            
            searchField = new TextFieldContainer(
                root.AssertQ("SearchFieldContainer")
            );

            clearButton = root.AssertQ<Button>("ClearButton");
            
            filterBar = root.AssertQ("Filters");
            filterPanelButton = filterBar.AssertQ<Button>("FilterPanelButton");
            filters = new RouteSearchFilterBar(filterBar.AssertQ("DynamicFilters"));

            VisualElement content = root.AssertQ("Content");

            results = content.AssertQ("Results");
            moreCharacters = content.AssertQ("MoreCharacters");
            noOfficialResults = content.AssertQ("NoOfficialResults");
            includeNonOfficialButton = noOfficialResults.AssertQ<Button>();
            noResults = content.AssertQ("NoResults");
            searching = content.AssertQ("Searching");
            error = content.AssertQ("Error");
            promoHeader = content.AssertQ("PromoHeader");
            promoLabel = promoHeader.AssertQ<Label>();
            resultsHeader = content.AssertQ("ResultsHeader");
            resultsCount = resultsHeader.AssertQ<Label>("ResultsCount");
            sortButton = resultsHeader.AssertQ<Button>("SortButton");
            
            
            ScrollView scroller = root.AssertQ<ScrollView>("ScrollView");
            
            // Checking on geometry changes as well as scroll changes lets newly added tiles that
            // change the content height trigger the load-more check even when the user has not
            // scrolled.
            scroller.verticalScroller.valueChanged += _ => OnScroll(scroller);
            scroller.RegisterCallback<GeometryChangedEvent>(e => OnScroll(scroller));
            
            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scroller);

            // Changes made in the dynamic filter bar go straight to the controller without passing
            // through this screen.
            filters.FilterChanged += controller.ApplySearchOptions;
            clearButton.Clicked(() => searchField.Text = string.Empty);

            // Matches the clear button to any text already in the field before the first edit.
            clearButton.SetDisplay(searchField.Text.Length > 0);
            searchField.RegisterValueChangedCallback( evt =>
                {
                    // The trimmed text goes into the filter, but the raw length controls the clear
                    // button, so a field holding only spaces still shows the button while
                    // searching for empty text.
                    string search = evt.newValue.Trim();
                    
                    clearButton.SetDisplay(evt.newValue.Length > 0);

                    controller.CurrentFilter = controller.CurrentFilter.WithSearchedText(search);
                    filters.UpdateFilter(controller.CurrentFilter, false);
                }
            );

            filterPanelButton.Clicked(controller.ShowFilterPanel, "filters");
            includeNonOfficialButton.Clicked(IncludeNonPublic);
            sortButton.Clicked(OpenSortingDropdown, "sort");
            // Sets the sort button label from the sort already stored in the current filter, for
            // example one given by SetInitialUserFilter.
            UpdateSortButton(CurrentSortSettings());
            
            // Removes tiles left from an earlier load before asking the controller for fresh
            // results.
            results.Clear();
            controller.Reload();
        }

        public void SetTags(IReadOnlyList<RouteTagGroupData> tags)
        {
            // Turns each route tag group into a search tag group and fills the filter bar with the
            // current filter already applied.
            filters.Init( tags.Select(SearchTagGroup.FromRouteTagGroup).ToList(), controller.CurrentFilter, false);
            ReScan();
        }
        
        
        
        public void OnLoadingStart()
        {
            UpdateContentState(ContentState.Searching);
        }

        public void OnMoreCharacters()
        {
            UpdateContentState(ContentState.MoreCharacters);
        }

        public void OnLoadError()
        {
            UpdateContentState(ContentState.Error);
        }

        public void TilesLoaded(List<BaseTileViewModel> models, bool incremental, int? totalCount = null, string promoText = null)
        {
            // An incremental model list holds every tile loaded so far, so only the entries past
            // the current child count are added; with 20 tiles shown and 40 models, models[20] to
            // models[39] are appended.
            if (incremental)
            {
                for(int i = results.childCount; i < models.Count; i++)
                {
                    AddTile(models[i]);
                }
            }
            else
            {
                // An empty full result picks its message from the community setting; the
                // no-official panel holds the button that widens the search. Old tiles are not
                // cleared here, but the results panel is hidden.
                if (models.Count == 0)
                {
                    if (controller.CurrentFilter.IncludeCommunityRoutes)
                    {
                        UpdateContentState(ContentState.NoResults);
                    }
                    else
                    {
                        UpdateContentState(ContentState.NoOfficialResults);
                    }
                }
                else
                {
                    results.Clear();
                    foreach(BaseTileViewModel model in models)
                    {
                        AddTile(model);
                    }

                    // A total count marks a normal result with a count header; without one, the
                    // result is treated as a promo list.
                    UpdateContentState(totalCount.HasValue ? ContentState.ResultsReady : ContentState.PromoResultsReady);

                    promoLabel.text = promoText?.ToUpper();
                    // Set after UpdateContentState, so an empty promo text hides the promo header
                    // even in the promo state.
                    promoHeader.SetDisplay(!string.IsNullOrEmpty(promoText));
                    // Exactly one model uses the singular label; any other count formats
                    // totalCount, which is null for promo results whose count header is hidden.
                    resultsCount.text = models.Count == 1 ? I18n.Get("SortingBarViewSingleResultLabel") : I18n.Get("SortingBarViewNumberOfResultsLabel", totalCount);
                }
            }
            
            ReScan();
        }

        private void AddTile(BaseTileViewModel tileModel)
        {
            // A tile that fails to build is logged and skipped, so one bad model does not stop the
            // rest of the list from loading.
            try
            {
                Tile tile = UitkTileAssets.CreateFromViewModel(tileModel, UitkTileAssets.DefaultSizeType);
                tile.SetGridMargins();
                results.Add(tile.Root);

                // Click actions change only in workout selection: a route tile sets that route on
                // the workout and closes the screen, and a collection tile is given the workout
                // id.
                if (controller.WorkoutSelectionId != null)
                {
                    if (tile is RouteTile && tileModel is RouteTileViewModel routeModel)
                    {
                        tile.ClickAction = () =>
                        {
                            controller.SetRouteForWorkout(routeModel.RouteId);
                            Close();
                        };
                    }
                    else if (tile is RouteCollectionTile collectionTile && tileModel is RouteCollectionTileViewModel collectionModel)
                    {
                        collectionTile.SetClickAction(collectionModel, controller.WorkoutSelectionId);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
            }
        }

        /// <summary>
        /// Pushes the filter chosen in the panel into the filter bar, passing true where the other
        /// callers here pass false.
        /// </summary>
        public void ApplyFiltersFromPanel(RouteFilterData state)
        {
            filters.UpdateFilter(state, true);
            ReScan();
        }

        private void IncludeNonPublic()
        {
            // Turns on both community and non-AR routes, the wider search offered from the
            // no-official-results panel.
            controller.CurrentFilter = controller.CurrentFilter.With(includeCommunityRoutes: true, includeNonArRoutes: true);
            
            filters.UpdateFilter(controller.CurrentFilter, false);
        }
        
        private void UpdateContentState(ContentState state)
        {
            // The results list stays visible in both ready states; every other panel is visible
            // only for its own state.
            results.SetDisplay(state is ContentState.ResultsReady or ContentState.PromoResultsReady);
            moreCharacters.SetDisplay(state == ContentState.MoreCharacters);
            noOfficialResults.SetDisplay(state == ContentState.NoOfficialResults);
            noResults.SetDisplay(state == ContentState.NoResults);
            searching.SetDisplay(state == ContentState.Searching);
            error.SetDisplay(state == ContentState.Error);
            
            promoHeader.SetDisplay(state == ContentState.PromoResultsReady);
            resultsHeader.SetDisplay(state == ContentState.ResultsReady);
        }
        
        private void OpenSortingDropdown()
        {
            // The sorting screen calls SortSet when the user applies a sort, and it starts from
            // the sort already in the filter.
            SortingScreen sortingScreen = Screens.Push(new SortingScreenAddress(ScreenType.RouteSearchSort)) as SortingScreen;
            sortingScreen.OnSortApply = SortSet;
            sortingScreen.SetSort(CurrentSortSettings());
        }

        private void SortSet(SortSettings sort)
        {
            UpdateSortButton(sort);
            // Stores the key and order in the filter, then refreshes the filter bar with the new
            // filter.
            controller.CurrentFilter = controller.CurrentFilter.WithSort(sort.SortKey, sort.SortOrder);
            
            filters.UpdateFilter(controller.CurrentFilter, false);
        }

        private void UpdateSortButton(SortSettings sort)
        {
            // The default sort shows the plain label; any other sort adds its key, for example the
            // label, a colon and then the key's text.
            sortButton.text = sort.IsDefault ? I18n.Get("SortButton") : I18n.Get("SortButton") + ": " + SortSettingsOptions.GetSortKeyText(sort.SortKey);
        }

        private SortSettings CurrentSortSettings()
        {
            // Built from the default route sort settings plus the filter's current key and order,
            // so the sort button and sorting screen show the sort that is actually in use.
            return new (SortSettingsOptions.DefaultRouteSortSettings, controller.CurrentFilter.SortBy, controller.CurrentFilter.SortOrder);
        }

        
        protected override void SetUpNavigation(INavigationSetup navigationToSet)
        {
            // Several moves list more than one target because UpdateContentState shows or hides
            // the header, results, tiles and include button depending on the state.
            navigationToSet.Default = contentMenu;
            
            statusBar.NestedNavigation(navigationToSet, left: contentMenu, right: searchField);
            searchField.Root.Navigation(navigationToSet)
                .Up(statusBar)
                .Right(clearButton)
                .Left(contentMenu)
                .Down(filterPanelButton);
            
            clearButton.Navigation(navigationToSet)
                .Up(statusBar)
                .Left(searchField)
                .Down(filterPanelButton, filters.Root);            

            filterPanelButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Right(filters.Root)
                .Up(searchField)
                .Down(resultsHeader, results, includeNonOfficialButton);
            
            filters.NestedNavigation(navigationToSet, searchField, UitkNavigation.NavTarget.OneOf(resultsHeader, results, includeNonOfficialButton), filterPanelButton);
            
            sortButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Up(UitkNavigation.NavTarget.OneOf(filters.Root, filterPanelButton))
                .Down(results, includeNonOfficialButton);
            
            contentMenu.NestedNavigation(navigationToSet, down: statusBar);
            
            // Each tile moves among its sibling tiles; at the left edge it goes to the content
            // menu, and above the first row it goes to the header or the filter button. Tiles are
            // made focusable so they can take focus.
            List<VisualElement> tiles = results.Children().ToList();
            results.Children().ToList().ForEach( x =>
            {
                x.Navigation(navigationToSet)
                    .Left(tiles, contentMenu)
                    .Right(tiles)
                    .Up(tiles, UitkNavigation.NavTarget.OneOf(resultsHeader, filterPanelButton))
                    .Down(tiles);
                x.focusable = true;
            });

            includeNonOfficialButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Up(filterPanelButton);
        }
        
        private void OnScroll(ScrollView scrollView)
        {
            // Distance left = content height − viewport height − scroll offset; with 2000, 800 and
            // 1100 it is 100, under 150, so more tiles load. More than five tiles are required, so
            // empty or short lists never trigger it.
            if (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 150 && results.childCount > 5)
            {
                controller.TryLoadMore();
            }
        }
    }
}
