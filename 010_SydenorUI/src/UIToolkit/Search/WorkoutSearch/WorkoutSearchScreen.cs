/*
 * Drives the workout search screen, with a controller component attached to the same game object
 * doing the searching. Typing in the search field and changing filters push a new filter into that
 * controller. The controller reports back through OnLoadingStart, OnMoreCharacters, OnLoadError,
 * SetTags and TilesLoaded, and these decide which content panel is shown. Scrolling near the end
 * of the results asks the controller for another page, and ReScan rebuilds navigation after each
 * content change. LoadViews needs the controller field already set, because it subscribes
 * controller methods directly.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.Search;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Search;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.Backend.Search;

namespace Sydenor.UI.UIToolkit.Search.WorkoutSearch {
	using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
	using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
	public class WorkoutSearchScreen : UitkScreen, IScaling<DashboardScaling> {
		/// <summary>
		/// One value per content panel; UpdateContentState shows the matching panel and hides the
		/// others.
		/// </summary>
		private enum ContentState {
			Searching,
			MoreCharacters,
			NoOfficialResults,
			NoResults,
			Error,
			ResultsReady
		}

		private WorkoutsSearchController controller;

		public override string AnalyticName => "workout-search";

		private ContentMenu contentMenu;
		private StatusBar statusBar;
		private TextFieldContainer searchField;
		private Button clearButton;

		private VisualElement filterBar;
		private WorkoutSearchFilterBar filters;
		private Button filterPanelButton;

		// Search results
		private VisualElement results;
		private VisualElement moreCharacters;
		private VisualElement noOfficialResults;
		private Button includeNonOfficialButton;
		private VisualElement noResults;
		private VisualElement searching;
		private VisualElement error;

		// Promo
		private VisualElement promoHeader;
		private Label promoLabel;
		protected override bool ApplySafeLeftOffset => true;

		protected override UitkScreenController CreateController() {
			// The added component is kept in the field so the view callbacks and the state
			// handlers can reach the same controller.
			return controller = gameObject.AddComponent<WorkoutsSearchController>();
		}

		public override void OnEscape() {
			Close();
		}

		protected override void LoadViews() {
			base.LoadViews();

			contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
			statusBar = new StatusBar(root.AssertQ("StatusBar"));
			searchField = new TextFieldContainer(root.AssertQ("SearchFieldContainer"));
			clearButton = root.AssertQ<Button>("ClearButton");
			
			filterBar = root.AssertQ("Filters");
			filterPanelButton = filterBar.AssertQ<Button>("FilterPanelButton");
			filters = new WorkoutSearchFilterBar(filterBar.AssertQ("DynamicFilters"));

			// Search results
			var scrollView = root.AssertQ<ScrollView>("ScrollView");
			// Both scroller movement and layout changes recheck the load-more threshold, so a list
			// that grows or resizes can request another page without the user scrolling.
			scrollView.verticalScroller.valueChanged += _ => OnScroll(scrollView);
			scrollView.RegisterCallback<GeometryChangedEvent>(e => OnScroll(scrollView));

			new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

			var content = root.AssertQ("Content");
			results = content.AssertQ("Results");
			moreCharacters = content.AssertQ("MoreCharacters");
			noOfficialResults = content.AssertQ("NoOfficialResults");
			// The button is the first Button found inside the no-official-results panel.
			includeNonOfficialButton = noOfficialResults.AssertQ<Button>();
			noResults = content.AssertQ("NoResults");
			searching = content.AssertQ("Searching");
			error = content.AssertQ("Error");
			promoHeader = content.AssertQ("PromoHeader");
			promoLabel = promoHeader.AssertQ<Label>();

			// Logic

			filters.FilterChanged += controller.ApplySearchOptions;

			clearButton.Clicked(() => searchField.Text = string.Empty);

			// The value-changed callback only runs on later edits, so the clear button's initial
			// visibility is set here from any text already present.
			clearButton.SetDisplay(searchField.Text.Length > 0);
			searchField.RegisterValueChangedCallback(evt => {
				// The search text is trimmed, but visibility uses the raw value, so
				// whitespace-only input still shows the clear button.
				string searchText = evt.newValue.Trim();

				clearButton.SetDisplay(evt.newValue.Length > 0);
				// Each edit replaces the whole current filter with one holding only the search
				// text; the first two arguments are passed as null.
				controller.CurrentFilter = new WorkoutFilterData(null, null, searchText);
			});

			filterPanelButton.Clicked(controller.ShowFilterPanel);

			includeNonOfficialButton.Clicked(IncludeNonPublic);

			// Starts with no promo and an empty grid before the first reload.
			promoHeader.SetDisplay(false);
			results.Clear();

			controller.Reload();
		}

		// Filters
		public void SetTags(IReadOnlyList<SearchTagGroup> tags) {
			// Each group is rebuilt with tags that carry only slug and name, the third tag
			// argument being null, and the bar is initialised from the controller's current
			// filter.
			this.filters.Init(tags.Select(x => new SearchTagGroup(x.Name, x.Slug, x.Tags.Select(t => new SearchTag(t.Slug, t.Name, null)).ToList())).ToList(), controller.CurrentFilter);

			ReScan();
		}

		// Searching states
		public void OnLoadingStart() {
			UpdateContentState(ContentState.Searching);
		}

		public void OnMoreCharacters() {
			UpdateContentState(ContentState.MoreCharacters);
		}

		public void OnLoadError() {
			UpdateContentState(ContentState.Error);
		}

		public void TilesLoaded(List<BaseTileViewModel> models, bool incremental, string promoText = null) {
			if (incremental) {
				// Incremental loads pass the full model list, so only models past the tiles
				// already shown are added; with 20 tiles shown and 30 models, models 20 to 29 are
				// added. The content state is left unchanged.
				for (int i = results.childCount; i < models.Count; i++) {
					AddTile(models[i]);
				}

				ReScan();
				return;
			}

			// With no results, NoResults is shown when the filter's AllPublic is already set;
			// otherwise NoOfficialResults is shown, and its button sets AllPublic.
			if (models.Count == 0) {
				if (controller.CurrentFilter.AllPublic) {
					UpdateContentState(ContentState.NoResults);
				}
				else {
					UpdateContentState(ContentState.NoOfficialResults);
				}
			}
			else {
				results.Clear();

				foreach (BaseTileViewModel tileModel in models) {
					AddTile(tileModel);
				}

				// The state is updated before the promo is set because UpdateContentState hides
				// the promo header; in the reverse order the header would never appear.
				UpdateContentState(ContentState.ResultsReady);

				// A null or empty promo text leaves the header hidden.
				promoLabel.text = promoText?.ToUpper();
				promoHeader.SetDisplay(!string.IsNullOrEmpty(promoText));
			}

			ReScan();
		}

		private void AddTile(BaseTileViewModel tileModel) {
			// A tile that fails to build is logged and skipped, so the remaining tiles still load.
			try {
				var tile = UitkTileAssets.CreateFromViewModel(tileModel, TileSizeType.Small);
				tile.SetGridMargins();
				results.Add(tile.Root);
			}
			catch (System.Exception e) {
				Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
			}
		}

		public void ApplyFiltersFromPanel(WorkoutFilterData state) {
			//Filters not response for publicity
			filters.UpdateFilter(state);
		}

		private void IncludeNonPublic() {
			// Sets AllPublic on the current filter and pushes the result back into the filter bar.
			controller.CurrentFilter = controller.CurrentFilter.WithAllPublic(true);
			filters.UpdateFilter(controller.CurrentFilter, false);
		}

		private void UpdateContentState(ContentState state) {
			results.SetDisplay(state == ContentState.ResultsReady);
			moreCharacters.SetDisplay(state == ContentState.MoreCharacters);
			noOfficialResults.SetDisplay(state == ContentState.NoOfficialResults);
			noResults.SetDisplay(state == ContentState.NoResults);
			searching.SetDisplay(state == ContentState.Searching);
			error.SetDisplay(state == ContentState.Error);

			// Every state change hides the promo; TilesLoaded shows it again afterwards when there
			// is text.
			promoHeader.SetDisplay(false);
		}
		
		protected override void SetUpNavigation(INavigationSetup navigationToSet) {
			navigationToSet.Default = contentMenu;

			statusBar.NestedNavigation(navigationToSet, down: searchField, left: contentMenu);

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
				.Down(results, includeNonOfficialButton);

			filters.NestedNavigation(navigationToSet, up: searchField, down: UitkNavigation.NavTarget.OneOf(new VisualElement[] { results, includeNonOfficialButton }), left: filterPanelButton);

			contentMenu.NestedNavigation(navigationToSet, right: statusBar);

			// Tiles are snapshotted so each one can target its siblings, with the content menu as
			// an extra left target and the filter panel button as an extra up target; each tile is
			// also made focusable.
			var tiles = results.Children().ToList();
			results.Children().ToList().ForEach(x => {
				x.Navigation(navigationToSet)
					.Left(tiles, contentMenu)
					.Right(tiles)
					.Up(tiles, filterPanelButton)
					.Down(tiles);

				x.focusable = true;
			});

			includeNonOfficialButton.Navigation(navigationToSet)
				.Left(contentMenu)
				.Up(filterPanelButton);
		}

		private void OnScroll(ScrollView scrollView) {
			// Loads more when less than 150 of scrollable content remains below the viewport and
			// more than 5 tiles exist. Example: content 2000, viewport 800, offset 1100 leaves
			// 100, so TryLoadMore runs; 5 or fewer tiles never trigger it.
			if (scrollView.contentContainer.layout.height - scrollView.contentRect.height -
				scrollView.scrollOffset.y < 150 && results.childCount > 5) {
				controller.TryLoadMore();
			}
		}
	}
}
