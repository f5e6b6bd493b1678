/*
 * Drives a search screen for routes, workouts, clubs, communities and events. LoadViews binds the
 * UXML elements and subscribes to the controller's TagsLoaded, PanelFilterApplied and StateChanged
 * events, so it must run before SetAddress or SetSearchType, which write to those elements.
 * SetSearchType picks per-type texts, builds a fresh filter bar and forwards the type to the
 * controller. User input (typing, sorting, including non-official results, filter-bar changes)
 * writes a new filter into controller.CurrentFilter. The controller reports back through
 * StateChanged, which toggles the content sections and renders tiles; scrolling near the bottom
 * asks the controller for more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.EventSearch;
using Sydenor.UI.UIToolkit.Search.RouteSearch;
using Sydenor.UI.UIToolkit.Search.Sort;
using Sydenor.UI.UIToolkit.Search.WorkoutSearch;
using Sydenor.UI.Workout.Command;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search {
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class SearchScreen: UitkScreen, IAddressableScreen, IScaling<DashboardScaling> {
        /// <summary>
        /// Created in CreateController and kept here; the active filter lives in
        /// controller.CurrentFilter, not in this view.
        /// </summary>
        private SearchScreenController controller;
        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private Button titleLinkButton;
        private TextFieldContainer searchField;
        private Button clearButton;
        private VisualElement filtersLine;
        /// <summary>
        /// Rebuilt on each SetSearchType and null for Club and Community, which is why every use
        /// goes through the null-conditional operator.
        /// </summary>
        private ISearchFilterBar filterBar;
        private Button filterPanelButton;
        private Label title;
        // content
        private VisualElement results;
        private VisualElement moreCharacters;
        private VisualElement noOfficialResults;
        private Label noOfficialResultsLabel;
        private Button includeNonOfficialButton;
        private VisualElement noResults;
        private Label noResultsLabel;
        private VisualElement searching;
        private VisualElement error;
        private VisualElement promoHeader;
        private Label promoLabel;
        private VisualElement resultsHeader;
        private Label resultsCount;
        private Button sortButton;
        
        /// <summary>
        /// When non-null, route tiles select a route for this workout instead of keeping their
        /// normal click action.
        /// </summary>
        private string? workoutSelectionId;

        public IScreenAddress Address { get; private set; }

        protected override bool ApplySafeLeftOffset => true;

        protected override UitkScreenController CreateController() {
            // Adds the controller to the same GameObject and keeps the reference in the field in
            // one step.
            return controller = gameObject.AddComponent<SearchScreenController>();
        }

        public override void OnEscape() {
            Close();
        }

        /// <summary>
        /// Per-type texts use I18n keys; a type not listed in a switch falls to the empty-string
        /// arm.
        /// </summary>
        public void SetSearchType(SearchScreenType type, string? selectionId = null, string? initialAuthorFilterFuid = null) {
            workoutSelectionId = selectionId;
            searchField.PlaceholderText = type switch {
                SearchScreenType.Route => I18n.Get("SearchBarViewSearchRoutesInputField"),
                SearchScreenType.Workout => I18n.Get("SearchWorkoutsInputFieldDefault"),
                SearchScreenType.Club => I18n.Get("SocialSearchClubPlaceholder"),
                SearchScreenType.Community => I18n.Get("SocialSearchCommunityPlaceholder"),
                SearchScreenType.Event => I18n.Get("SearchEventsInputFieldDefault"),
                _ => string.Empty
            };
            // Route and Event produce null, and the null-conditional ToUpper passes that null on
            // instead of throwing.
            title.SetTextOrHide((type switch {
                SearchScreenType.Route => null,
                SearchScreenType.Workout => I18n.Get("SearchWorkoutsTileText"),
                SearchScreenType.Club => I18n.Get("SocialSearchClubTitle"),
                SearchScreenType.Community => I18n.Get("SocialSearchCommunityTitle"),
                SearchScreenType.Event => null,
                _ => string.Empty
            })?.ToUpper());
            // Club, Community and Event get null here, so the no-official-results label and button
            // carry no text for them.
            noOfficialResultsLabel.text = type switch {
                SearchScreenType.Route => I18n.Get("SearchRoutesNoOfficialRoutesFound"),
                SearchScreenType.Workout => I18n.Get("SearchWorkoutsNoResultsTryNonOfficial"),
                SearchScreenType.Club or SearchScreenType.Community or SearchScreenType.Event => null,
                _ => string.Empty
            };
            includeNonOfficialButton.text = (type switch {
                SearchScreenType.Route => I18n.Get("SearchRoutesIncludeCommunityRoutesToggle"),
                SearchScreenType.Workout => I18n.Get("SearchWorkoutsTryNonOfficial"),
                SearchScreenType.Club or SearchScreenType.Community or SearchScreenType.Event => null,
                _ => string.Empty
            })?.ToUpper();
            noResultsLabel.text = type switch {
                SearchScreenType.Route => I18n.Get("SearchRoutesNoResults"),
                SearchScreenType.Workout => I18n.Get("SearchWorkoutsNoResults"),
                SearchScreenType.Club => I18n.Get("SocialSearchClubNotFound"),
                SearchScreenType.Community => I18n.Get("SocialSearchCommunityNotFound"),
                SearchScreenType.Event => I18n.Get("SearchEventsNoResults"),
                _ => string.Empty
            };

            // Sorting is offered only for routes; StateUpdate checks this visibility before
            // refreshing the sort label.
            sortButton.SetDisplay(type == SearchScreenType.Route);
            var dynamicFilters = filtersLine.AssertQ("DynamicFilters");
            // The previous bar is cleared before a new one is built over the same DynamicFilters
            // element.
            filterBar?.Clear();
            filterBar = type switch {
                SearchScreenType.Route => new RouteSearchFilterBar(dynamicFilters),
                SearchScreenType.Workout => new WorkoutSearchFilterBar(dynamicFilters),
                SearchScreenType.Event => new EventSearchFilterBar(dynamicFilters),
                _ => null
            };

            if(filterBar != null) {
                filtersLine.SetDisplay(true);
                // Each change reported by the bar replaces the controller's filter with the bar's
                // filter.
                filterBar.FilterChanged += x => {
                    controller.CurrentFilter = x;
                };
            } else {
                filtersLine.SetDisplay(false);
            }

            // The title link is read only after the controller has been given the type, selection
            // id and author filter.
            controller.SetSearchType(type, selectionId, initialAuthorFilterFuid);
            
            var (titleText, titleLinkContext, toClickedAction, toAsyncClickedAction) = controller.TitleLinkButton();
            // If both actions exist, the synchronous one is used and the async one is ignored.
            if(toClickedAction != null || toAsyncClickedAction != null) {
                titleLinkButton.SetDisplay(true);
                titleLinkButton.text = titleText?.ToUpper();
                if(toClickedAction != null) {
                    titleLinkButton.Clicked(toClickedAction, titleLinkContext);
                }
                else {
                    // Reaching this branch means the outer condition held with no sync action, so
                    // the async action is non-null.
                    titleLinkButton.AsyncClicked(toAsyncClickedAction!, titleLinkContext);
                }
            } else {
                titleLinkButton.SetDisplay(false);
            }
        }

        /// <summary>
        /// Every lookup uses AssertQ, and the controller events are subscribed last, after all
        /// fields they touch are assigned.
        /// </summary>
        protected override void LoadViews() {
            base.LoadViews();
            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            titleLinkButton = root.AssertQ<Button>("TitleLinkButton");
            searchField = new TextFieldContainer(root.AssertQ("SearchFieldContainer"));
            clearButton = root.AssertQ<Button>("ClearButton");
            filtersLine = root.AssertQ("Filters");
            filterPanelButton = filtersLine.AssertQ<Button>("FilterPanelButton");
            var mainContent = root.AssertQ("Content");
            title = mainContent.AssertQ<Label>("Title");
            // content
            results = mainContent.AssertQ("Results");
            moreCharacters = mainContent.AssertQ("MoreCharacters");
            noOfficialResults = mainContent.AssertQ("NoOfficialResults");
            noOfficialResultsLabel = noOfficialResults.AssertQ<Label>();
            includeNonOfficialButton = noOfficialResults.AssertQ<Button>();
            noResults = mainContent.AssertQ("NoResults");
            noResultsLabel = noResults.AssertQ<Label>();
            searching = mainContent.AssertQ("Searching");
            error = mainContent.AssertQ("Error");
            promoHeader = mainContent.AssertQ("PromoHeader");
            promoLabel = promoHeader.AssertQ<Label>();
            resultsHeader = mainContent.AssertQ("ResultsHeader");
            resultsCount = resultsHeader.AssertQ<Label>("ResultsCount");
            sortButton = resultsHeader.AssertQ<Button>("SortButton");
            
            var scrollView = root.AssertQ<ScrollView>("ScrollView");
            // Checking on geometry changes as well as scroll lets load-more fire when the content
            // resizes, not only when the user scrolls.
            scrollView.verticalScroller.valueChanged += _ => OnScroll(scrollView);
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll(scrollView));
            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);
            
            titleLinkButton.SetDisplay(false);
            clearButton.Clicked(() => {
                searchField.Text = string.Empty;
            });
            // Sets the initial clear-button state from whatever text the field already holds.
            clearButton.SetDisplay(searchField.Text.Length > 0);
            searchField.RegisterValueChangedCallback(evt => {
                // The filter gets trimmed text, but clear-button visibility uses the raw value, so
                // typing only spaces shows the clear button while the search text stays empty.
                var textValue = evt.newValue.Trim();
                clearButton.SetDisplay(evt.newValue.Length > 0);
                // If CurrentFilter is null, it stays null and the typed text is not stored.
                controller.CurrentFilter = controller.CurrentFilter?.SetSearchedText(textValue);
                filterBar?.UpdateFilter(controller.CurrentFilter);
            });
            filterPanelButton.Clicked(controller.ShowFilterPanel, "filters");
            filtersLine.SetDisplay(false);
            includeNonOfficialButton.Clicked(IncludeNonPublic);
            sortButton.Clicked(OpenSortingDropdown, "sort");
            
            results.Clear();
            results.userData = new WrapContainerTileOwner(results); //set for proper grid layout algorithm turn

            // Controller events feed tags, panel filters and result states back into this view.
            controller.TagsLoaded += SetTags;
            controller.PanelFilterApplied += ApplyFiltersFromPanel;
            controller.StateChanged += StateUpdate;
        }

        /// <summary>
        /// Initialises the bar with the loaded tags and the current filter, then rescans because
        /// the bar's contents changed.
        /// </summary>
        public void SetTags(IReadOnlyList<SearchTagGroup> tags)
        {
            filterBar?.Init(tags, controller.CurrentFilter);
            ReScan();
        }

        /// <summary>
        /// Each section is tied to one state, except the results grid, which shows for both ready
        /// states; for example PromoResultsReady shows results and the promo header and hides the
        /// results header.
        /// </summary>
        private void StateUpdate(SearchScreenController.ContentState state, SearchScreenController.Results resultData) {
            results.SetDisplay(state is 
                SearchScreenController.ContentState.ResultsReady or 
                SearchScreenController.ContentState.PromoResultsReady);
            moreCharacters.SetDisplay(state is 
                SearchScreenController.ContentState.MoreCharacters);
            noOfficialResults.SetDisplay(state is 
                SearchScreenController.ContentState.NoOfficialResults);
            noResults.SetDisplay(state is
                SearchScreenController.ContentState.NoResults);
            searching.SetDisplay(state is 
                SearchScreenController.ContentState.Searching);
            error.SetDisplay(state is 
                SearchScreenController.ContentState.Error);
            promoHeader.SetDisplay(state is
                SearchScreenController.ContentState.PromoResultsReady);
            resultsHeader.SetDisplay(state is 
                SearchScreenController.ContentState.ResultsReady);
            // Keeps the bar in step with the filter after every state change, including changes
            // the controller made itself.
            filterBar?.UpdateFilter(controller.CurrentFilter);
            if(state is 
                SearchScreenController.ContentState.ResultsReady or 
                SearchScreenController.ContentState.PromoResultsReady) {
                // The sort label is refreshed only when the button is visible, which is only for
                // routes.
                if (sortButton.GetDisplay()) {
                    UpdateSortButton(CurrentSortSettings());
                }
                TilesLoaded(resultData.TileModels, resultData.Incremental, resultData.TotalCount, resultData.ResultsHeaderTitle);
            }
        }

        /// <summary>
        /// Incremental loads append to the grid; full loads clear it first and refresh both
        /// headers.
        /// </summary>
        private void TilesLoaded(List<BaseTileViewModel> models, bool incremental, int? totalCount = null, string? promoText = null) {
            if(incremental) {
                models.ForEach(AddTile);
            }
            else {
                results.Clear();
                models.ForEach(AddTile);
                promoLabel.text = promoText?.ToUpper();
                // On full loads this runs after StateUpdate's toggle, so the promo text decides
                // the final visibility of the promo header.
                promoHeader.SetDisplay(!string.IsNullOrEmpty(promoText));
                // For example, totalCount 1 gives the single-result label, 42 gives the number
                // label formatted with 42, and null hides the count.
                resultsCount.SetTextOrHide(totalCount switch {
                    null => null,
                    1 => I18n.Get("SortingBarViewSingleResultLabel"),
                    _ => I18n.Get("SortingBarViewNumberOfResultsLabel", totalCount.Value)
                });
            }
            // Rescans after tiles change so the new children are picked up.
            ReScan();
        }
        
        private void AddTile(BaseTileViewModel tileModel) {
            // The catch logs and skips one failing model, so ForEach continues with the remaining
            // tiles.
            try {
                var tile = UitkTileAssets.CreateFromViewModel(tileModel, TileSizeType.Large);
                tile.SetGridMargins();
                results.Add(tile.Root);
                
                // Only in workout-selection mode, which SetSearchType enables by passing a
                // non-null selection id.
                if(workoutSelectionId != null) {
                    SetRouteForWorkoutSelection(tileModel, tile);
                }
            }
            catch (Exception e) {
                Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
            }
        }

        /// <summary>
        /// Non-route tiles keep the click action the tile factory gave them.
        /// </summary>
        private void SetRouteForWorkoutSelection(BaseTileViewModel tileModel, Tile tile) {
            if(tileModel is not RouteTileViewModel routeModel) {
                return;
            }

            // Replaces the tile's click action: it dispatches the route choice for the stored
            // workout, then closes the search screen.
            tile.ClickAction = () => {
              UIController.Instance.AppCommandDispatcher.Dispatch(new SelectRouteForWorkoutCommand(workoutSelectionId!, routeModel.RouteId));
              Close();
            };
        }

        /// <summary>
        /// Applies the panel's filter to the bar and rescans, since the bar's elements may have
        /// changed.
        /// </summary>
        private void ApplyFiltersFromPanel(ISearchFilterData state) {
            filterBar?.UpdateFilter(state, true);
            ReScan();
        }

        /// <summary>
        /// Replaces the filter with its extended form, then mirrors it in the bar; the controller's
        /// setter handles the rest.
        /// </summary>
        private void IncludeNonPublic() {
            controller.CurrentFilter = controller.CurrentFilter.Extend();
            filterBar?.UpdateFilter(controller.CurrentFilter);
        }

        private void OpenSortingDropdown() {
            // The sorting screen is pushed first, then given the apply callback and the current
            // sort.
            var dropdown = Screens.Push(new SortingScreenAddress(ScreenType.Sorting)) as SortingScreen;
            dropdown.OnSortApply = SortSet;
            dropdown.SetSort(CurrentSortSettings());
        }
        
        /// <summary>
        /// Updates the label at once, then stores the sort key and order in a new filter.
        /// </summary>
        private void SortSet(SortSettings sort) {
            UpdateSortButton(sort);
            controller.CurrentFilter =
                controller.CurrentFilter.SetSort(sort.SortKey, sort.SortOrder);
            filterBar?.UpdateFilter(controller.CurrentFilter);
        }
        
        /// <summary>
        /// Shows the plain SortButton text when no sort is defined, otherwise that text followed by
        /// a colon and the key's display text.
        /// </summary>
        private void UpdateSortButton(SortSettings sort) => sortButton.text =
            sort.IsNotDefined ?
                I18n.Get("SortButton") :
                I18n.Get("SortButton") + ": " + SortSettingsOptions.GetSortKeyText(sort.SortKey);

        /// <summary>
        /// Builds sort settings from the route defaults plus the sort field and order of the
        /// current filter.
        /// </summary>
        private SortSettings CurrentSortSettings() => new(SortSettingsOptions.DefaultRouteSortSettings,
            controller.CurrentFilter.SortBy, controller.CurrentFilter.SortOrder);

        /// <summary>
        /// Builds the directional focus map; filterBar?.Root is null for types without a bar.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigationToSet) {
            // side
            navigationToSet.Default = contentMenu;
            statusBar.NestedNavigation(
                navigationToSet,
                left: contentMenu,
                right: searchField);
            searchField.Root.Navigation(navigationToSet)
                .Up(statusBar)
                .Right(clearButton)
                .Left(contentMenu)
                .Down(filterPanelButton, sortButton, results);
            clearButton.Navigation(navigationToSet)
                .Up(statusBar)
                .Left(searchField)
                .Down(filterPanelButton, filterBar?.Root, resultsHeader, results, includeNonOfficialButton);
            filterPanelButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Right(filterBar?.Root)
                .Up(searchField)
                .Down(resultsHeader, results, includeNonOfficialButton);
            filterBar?.NestedNavigation(navigationToSet, 
                up: searchField,
                down: resultsHeader.Or(results).Or(includeNonOfficialButton),
                left: filterPanelButton);
            sortButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Up(filterPanelButton.Or(filterBar?.Root), searchField)
                .Down(results, includeNonOfficialButton);
            
            contentMenu.NestedNavigation(navigationToSet, 
                right: statusBar,
                up: default, 
                down: default, 
                left: default);

            // content
            var tiles = results.Children().ToList();
            results.Children().ToList().ForEach(x => {
               x.Navigation(navigationToSet)
                   .Left(tiles, contentMenu)
                   .Right(tiles)
                   .Up(tiles, resultsHeader.Or(filterPanelButton).Or(searchField))
                   .Down(tiles);
               // Tiles are made focusable here so they can take focus when navigating with the
               // map.
               x.focusable = true;
            });
            includeNonOfficialButton.Navigation(navigationToSet)
                .Left(contentMenu)
                .Up(filterPanelButton);
        }

        private void OnScroll(ScrollView scrollView) {
            // Example: content height 2000, viewport 800 and offset 1100 leave 100 below, which is
            // under 150, so more loads once the grid has more than 5 tiles.
            if (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 150f && results.childCount > 5)
            {
                controller.TryLoadMore();
            }
        }

        /// <summary>
        /// Accepts only SearchScreenAddress and throws ArgumentOutOfRangeException for anything
        /// else.
        /// </summary>
        public void SetAddress(IScreenAddress address) {
            if (address is not SearchScreenAddress searchAddress)
            {
                throw new ArgumentOutOfRangeException(nameof(address), "For " + GetType().Name + " is expected address of " + nameof(SearchScreenAddress) + " not " + address.GetType().Name);
            }

            // Address and analytics are set before SetSearchType, which then configures the screen
            // from the address fields.
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            SetSearchType(searchAddress.SearchScreenType, searchAddress.WorkoutSelectionId, searchAddress.FilterAuthorFuid);
        }
        
        /// <summary>
        /// Container updates are passed straight to the controller's Reload.
        /// </summary>
        public void RequestContainerUpdate() => controller.Reload();
    }
}
