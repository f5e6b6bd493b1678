/*
 * A results screen that shows tiles in a wrapping grid, with a row of filter-category buttons
 * above it. A TrainingPlansScreenController is created through CreateController and asked to
 * reload during LoadViews. The controller reports back through SetTags, TilesLoaded, OnLoadError
 * and ApplyFiltersFromPanel. At any moment only one of four content panels is visible, chosen by
 * ContentState. Scrolling to the bottom of the list asks the controller for more tiles, and
 * TilesLoaded then appends only the ones that are new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class TrainingPlansScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Each value matches exactly one panel, and UpdateContentState shows that panel and hides
        /// the other three.
        /// </summary>
        private enum ContentState
        {
            Searching,
            NoResults,
            Error,
            ResultsReady
        }

        private TrainingPlansScreenController controller;
        private ContentMenu                   contentMenu;
        private StatusBar                   statusBar;
        private VisualTreeAsset             filterButtonTemplate;
        private VisualElement               filters;
        private VisualElement               results;
        private VisualElement               noResults;
        private VisualElement               searching;
        private VisualElement               error;
        private Button                      tryAgain;

        public override string AnalyticName => "training-plans";

        protected override bool ApplySafeLeftOffset => true;

        /// <summary>
        /// LoadViews uses this field for the retry button and the first Reload, so it has to be set
        /// before LoadViews runs.
        /// </summary>
        protected override UitkScreenController CreateController() => controller = gameObject.AddComponent<TrainingPlansScreenController>();

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);

            statusBar = new StatusBar(root.AssertQ("StatusBar"));

            var grid = root.AssertQ("Content");
            results   = grid.AssertQ("Results");
            noResults = grid.AssertQ("NoResults");
            searching = grid.AssertQ("Searching");
            error     = grid.AssertQ("Error");

            tryAgain = error.AssertQ<Button>("TryAgainButton");
            tryAgain.Clicked(controller.Reload);

            filters              = root.AssertQ("Filters");
            // The first child authored under Filters acts as the template for every filter button
            // and is then removed. The layout therefore needs at least one child there.
            filterButtonTemplate = filters[0].GetTemplate();
            filters.Clear();

            var scrollView = root.AssertQ<ScrollView>("ScrollView");
            scrollView.verticalScroller.valueChanged += _ => OnScroll(scrollView);
            // Checking again on geometry changes lets loading continue when new content leaves the
            // view already at the bottom, where no scroll event would fire.
            scrollView.RegisterCallback<GeometryChangedEvent>(e => OnScroll(scrollView));
            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

            results.Clear();
            results.userData = new WrapContainerTileOwner(results);
            // Starts the first load and shows the searching panel until the controller reports
            // tiles or an error.
            controller.Reload();
            OnLoadingStart();
        }

        public void SetTags(IReadOnlyList<TagsContractData> tagCategories)
        {
            filters.Clear();

            foreach (var tagCategory in tagCategories)
            {
                var button = filterButtonTemplate.CloneTree().AssertQ<Button>();
                button.text = tagCategory.Name.ToUpper();
                // Copied to a local variable so each button's click handler captures its own
                // category slug.
                var categorySlug = tagCategory.Slug;
                button.userData = categorySlug;
                button.name     = $"FilterButton-{categorySlug}";

                button.Clicked(() => controller.ShowFilterPanel(categorySlug));
                filters.Add(button);
            }

            ReScan();
        }

        public void OnLoadingStart()
        {
            UpdateContentState(ContentState.Searching);
        }

        public void OnLoadError()
        {
            UpdateContentState(ContentState.Error);
        }

        /// <summary>
        /// The models list always holds the full result set. In incremental mode, only the entries
        /// past the current tile count are appended: with 10 tiles and 15 models, indexes 10 to 14
        /// are added and the state stays as it was. An empty, non-incremental result hides the old
        /// tiles rather than removing them.
        /// </summary>
        public void TilesLoaded(List<BaseTileViewModel> models, bool incremental)
        {
            if (incremental)
            {
                for (var i = results.childCount; i < models.Count; i++)
                    AddTile(models[i]);
            }
            else if (models.Count == 0)
            {
                UpdateContentState(ContentState.NoResults);
            }
            else
            {
                results.Clear();
                foreach (var model in models)
                    AddTile(model);
                UpdateContentState(ContentState.ResultsReady);
            }

            ReScan();
        }

        private void AddTile(BaseTileViewModel tileModel)
        {
            try
            {
                // If one model fails to build a tile, the error is logged and that model is
                // skipped, so the remaining tiles are still added.
                var tile = UitkTileAssets.CreateFromViewModel(tileModel, TileSizeType.Large);
                tile.SetGridMargins();
                results.Add(tile.Root);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {ex.Message}");
            }
        }

        /// <summary>
        /// filterData needs an entry for every filter button's slug, because First throws when no
        /// entry matches.
        /// </summary>
        public void ApplyFiltersFromPanel(List<(string slug, bool selected, string name)> filterData)
        {
            foreach (var button in filters.Query<Button>().ToList())
            {
                var slug = button.userData as string;
                var (_, selected, name) = filterData.First(x => x.slug == slug);
                button.EnableInClassList("selected", selected);
                button.text = name.ToUpper();
            }
        }

        private void UpdateContentState(ContentState state)
        {
            results.SetDisplay(state == ContentState.ResultsReady);
            noResults.SetDisplay(state == ContentState.NoResults);
            searching.SetDisplay(state == ContentState.Searching);
            error.SetDisplay(state == ContentState.Error);
        }

        protected override void SetUpNavigation(Common.Navigation.INavigationSetup navigation)
        {
            navigation.Default = contentMenu;

            // Status bar
            statusBar.NestedNavigation(navigation, default, filters.Or(results).Or(tryAgain), contentMenu, default);

            // Content menu
            contentMenu.NestedNavigation(navigation, default, default, default, filters.Or(results).Or(tryAgain).Or(statusBar));

            var filterButtons = filters.Query<Button>();
            foreach (var filter in filterButtons.ToList())
            {
                filter.Navigation(navigation)
                      .Left(filters, contentMenu)
                      .Right(filters)
                      .Up(statusBar)
                      .Down(results, tryAgain);
            }
            var tiles = results.Children().ToList();
            foreach (var tile in tiles)
            {
                // Tile roots are made focusable here so that keyboard or controller navigation can
                // land on them.
                tile.focusable = true;
                tile.Navigation(navigation)
                    .Left(tiles, contentMenu)
                    .Right(tiles)
                    .Up(tiles, filters, statusBar)
                    .Down(tiles);

            }
            
            tryAgain.Navigation(navigation)
                     .Up(filters, statusBar)
                     .Left(contentMenu);
        }

        private void OnScroll(ScrollView scrollView)
        {
            // This is the distance in pixels from the bottom of the content. With content 2000
            // high, a viewport 800 high and an offset of 1199.5, the distance is 0.5, so more
            // tiles are requested.
            if (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 1)
            {
                // Requires more than five tiles, so a short result list does not keep asking for
                // further pages.
                if (results.childCount > 5)
                    controller.TryLoadMore();
            }
        }
    }
}
