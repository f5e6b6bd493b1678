/*
 * Shows one content collection as a grid of tiles and switches the page among loading, error and
 * content views, with navigation rebuilt for whichever of them is displayed. The controller does
 * the fetching; this screen renders what it holds through the public OnLoaded, OnLoadedMore,
 * OnSortUpdated and ShowError methods, and asks it for more items when the scroll nears the
 * bottom. Edit mode lets the user mark tiles for removal and, when the sort key is "order", swap
 * neighbouring tiles. Those changes stay in itemsToRemove, pendingOrderedItems and orderChanged
 * until the finish button hands them to controller.ProcessEdit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.Workout.Command;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail.Collection
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class CollectionScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>, IScaling
    {
        /// <summary>
        /// Assigned in CreateController and typed as the concrete controller so collection members
        /// such as TileModels, CollectionMetaData and SortSettings can be reached.
        /// </summary>
        private CollectionScreenController controller;

        private ContentMenu contentMenu;
        private StatusBar statusBar;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;

        private RemoteImage backgroundImage;
        private VisualElement content;
        private Label title;
        private DescriptionElement description;
        private Button startPlaylistButton;
        private VisualElement actionButtons;
        private VisualElement editButtons;
        private Button startEditButton;
        private Button finishEditButton;
        private VisualTreeAsset actionButtonTemplate;
        private VisualElement resultsBar;
        private Label resultsCountLabel;
        private Button sortButton;
        private LazyTileGrid results;
        private VisualElement collectionControlButtons;

        /// <summary>
        /// Read by OnTileLoaded, OnTileClicked, OnLoadedMore and SetUpEditOverlaysNavigation, so
        /// tiles created or clicked during editing behave consistently.
        /// </summary>
        private bool editModeActive;
        /// <summary>
        /// View models marked for deletion in the current edit session. Entries are never
        /// duplicated, and the list is cleared whenever edit mode is switched off, submitted or
        /// not.
        /// </summary>
        private readonly List<BaseTileViewModel> itemsToRemove = new();
        /// <summary>
        /// Working copy of the item order, null outside edit mode. Its indexes must match the tile
        /// positions in results, so every swap is applied to both.
        /// </summary>
        private List<BaseTileViewModel> pendingOrderedItems;
        /// <summary>
        /// Set by MoveTile. If it stays false, ProcessEdit gets null instead of an order list.
        /// </summary>
        private bool orderChanged;

        /// <summary>
        /// RouteId of the first route tile, or -1 when there is none. The playlist button reads it
        /// at click time.
        /// </summary>
        private int firstRouteId = -1;

        protected override bool ApplySafeLeftOffset => true;

        public IScreenAddress Address { get; set; }

        /// <summary>
        /// The assignment also fills the field, which every later method relies on.
        /// </summary>
        protected override UitkScreenController CreateController() =>
            controller = gameObject.AddComponent<CollectionScreenController>();

        /// <summary>
        /// A null SortSettings makes the comparison false, so reordering needs sort settings whose
        /// key is exactly "order".
        /// </summary>
        private bool CanReorderItems =>
            controller.SortSettings?.SortKey == "order";

        public override void OnEscape()
        {
            // During editing, Escape moves focus to the finish button instead of closing, so edits
            // are confirmed or dropped through that button.
            if (editModeActive)
            {
                Focus(finishEditButton);
            }
            else
            {
                Close();
            }
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            error = root.AssertQ(className: "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ(className: "dynamic-loading");

            backgroundImage = root.AssertQ<RemoteImage>("RemoteImage");

            content = root.AssertQ(className: "dynamic-content");
            var scrollView = root.AssertQ<ScrollView>("ContentScrollView");

            var header = root.AssertQ("Header");
            title = header.AssertQ<Label>("Title");
            description = new DescriptionElement(header.AssertQ("Description"), customShowMoreAction: null, alwaysAllowClick: false);
            actionButtons = header.AssertQ("Buttons");
            startPlaylistButton = actionButtons.AssertQ<Button>("StartPlaylist");
            editButtons = actionButtons.AssertQ("EditButtons");
            startEditButton = editButtons.AssertQ<Button>("StartEdit");
            finishEditButton = editButtons.AssertQ<Button>("FinishEdit");

            collectionControlButtons = header.AssertQ("CollectionControlsButtons");
            // The first child of the layout's control container is kept as a template for cloning
            // remote action buttons, then the container is emptied. The layout must therefore
            // provide at least one child there.
            actionButtonTemplate = collectionControlButtons[0].GetTemplate();
            collectionControlButtons.Clear();

            resultsBar = root.AssertQ("ResultsBar");
            resultsCountLabel = resultsBar.AssertQ<Label>("ResultsCount");
            sortButton = resultsBar.AssertQ<Button>("SortButton");

            results = root.AssertQ<LazyTileGrid>("Results");
            results.RelativeRoot = root;
            results.ScrollViewToObserve = scrollView;
            // These callbacks let lazily created tiles pick up edit overlays and let clicks be
            // intercepted by edit mode and workout selection.
            results.OnTileLoaded = OnTileLoaded;
            results.OnTileClicked = OnTileClicked;

            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);
            // Every change of the vertical scroller checks whether more items should be requested.
            scrollView.verticalScroller.valueChanged += _ => OnScroll(scrollView);

            startPlaylistButton.AsyncClicked(() => TrainingStartControlComponent.StartTraining(firstRouteId), "starttrainingplaylist");
            sortButton.Clicked(controller.OpenSortPanel, "sort");
            startEditButton.Clicked(() => ToggleEditMode(true), "startedit");
            finishEditButton.Clicked(() => ToggleEditMode(false, true), "finishedit");
            // Retry returns the page to the loading view before asking the controller again.
            tryAgainButton.Clicked(() =>
            {
                ShowLoading();
                controller.LoadContent();
            });

            // The screen starts in the loading view until content or an error is reported.
            ShowLoading();
        }

        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            // Analytics data is rebuilt from each new address before the load starts.
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);

            ShowLoading();
            controller.LoadContent();
        }

        public void OnLoaded()
        {
            // Full rebuild after a load. It clears the grid and leaves edit mode without
            // submitting, so any unsaved marks or moves are dropped.
            RefreshCollectionControlButtons();

            // `== true` treats a null action list the same as an empty one and hides the
            // container.
            collectionControlButtons.SetDisplay(controller.CollectionMetaData.RemoteControls?.Any() == true);

            SetBackground(controller.MetaData?.Background);
            title.text = controller.MetaData?.Title.ToUpper();
            description.SetText(controller.MetaData?.Description);

            results.Clear();

            ToggleEditMode(false);

            // Exactly one item uses the singular text; every other count, including 0, uses the
            // numbered text.
            resultsCountLabel.text = controller.TileModels.Count == 1
                ? I18n.Get("SortingBarViewSingleResultLabel")
                : I18n.Get(
                    "SortingBarViewNumberOfResultsLabel",
                    controller.TileModels.Count);

            // Editing is offered only for editable collections that have at least one item. The
            // sort bar also needs sort options to exist.
            editButtons.SetDisplay(controller.TileModels.Count > 0 && controller.CollectionMetaData.IsEditable);
            resultsBar.SetDisplay(controller.TileModels.Count > 0 && controller.CollectionMetaData.SortOptions != null);

            startPlaylistButton.SetDisplay(controller.CollectionMetaData.IsPlaylist && controller.TileModels?.Any(x => x is RouteTileViewModel) == true);
            // For example, tiles [video, route 42, route 7] give 42; with no route tile the value
            // is -1.
            firstRouteId = controller.TileModels.OfType<RouteTileViewModel>().FirstOrDefault()?.RouteId ?? -1;

            results.TileSize = controller.CollectionMetaData.PresentationStyle;
            results.SetData(controller.TileModels);

            // Without sort settings the sort button keeps its current text.
            if (controller.SortSettings is { } sortSettings)
            {
                OnSortUpdated(sortSettings);
            }

            ShowContent();
        }

        /// <summary>
        /// Appends a page of items. The count label uses the controller's whole list, not just the
        /// added containers.
        /// </summary>
        public void OnLoadedMore(IReadOnlyList<ITileContainer> addedContainers)
        {
            resultsCountLabel.text = controller.TileModels.Count == 1
                ? I18n.Get("SortingBarViewSingleResultLabel")
                : I18n.Get(
                    "SortingBarViewNumberOfResultsLabel",
                    controller.TileModels.Count);

            // In edit mode the new items are appended to the working order so indexes keep
            // matching the grid. The tile that was last had MoveRight disabled; with 10 items it
            // sat at index 9, and after 5 more 9 < 14, so its overlay is refreshed to enable the
            // button.
            if (editModeActive)
            {
                var previousLastVm = pendingOrderedItems[^1];
                pendingOrderedItems.AddRange(addedContainers.Select(tc => tc.ViewModel));

                var previousLastTile = results.LoadedTiles.FirstOrDefault(t =>
                    results.GetViewModelForTile(t) == previousLastVm);
                if (previousLastTile != null)
                {
                    UpdateEditOverlayState(previousLastTile, previousLastVm);
                }
            }

            // New tiles get their overlays from OnTileLoaded when the grid creates them.
            results.AddData(addedContainers.Select(x => x.ViewModel).ToList());
            ShowContent();
        }

        public void OnSortUpdated(SortSettings newSortSettings)
        {
            // An undefined sort shows the bare label; otherwise the label is followed by the text
            // for the sort key.
            sortButton.text = newSortSettings.IsNotDefined
                ? I18n.Get("SortButton")
                : $"{I18n.Get("SortButton")}: {SortSettingsOptions.GetSortKeyText(newSortSettings.SortKey)}";
        }

        /// <summary>
        /// An empty path hides the image. A Dynamic background loads from the path as a URL with
        /// its blur flag. Any other type loads a local texture through Resources.
        /// </summary>
        private void SetBackground(BackgroundImageViewModel background)
        {
            if (string.IsNullOrEmpty(background?.ResourcePath))
            {
                backgroundImage.ResetToDefault();
                backgroundImage.SetDisplay(false);
                return;
            }

            backgroundImage.SetDisplay(true);

            if (background.Type == BackgroundImageViewModel.BackgroundType.Dynamic)
            {
                backgroundImage.Blurred = background.Blurred;
                backgroundImage.SetImageSource(url: background.ResourcePath);
                return;
            }

            var texture = Resources.Load<Texture2D>(background.ResourcePath);
            backgroundImage.SetImageSource(localImage: texture);

            // Resources.Load yields null when nothing exists at the path, so the image is hidden
            // and a warning is logged.
            if (texture == null)
            {
                backgroundImage.SetDisplay(false);
                Log.Warn("CollectionScreen can't find local background image at {Path}", background.ResourcePath);
            }
        }

        public void ShowError()
        {
            // Entering the error view leaves edit mode without submitting pending edits.
            ToggleEditMode(false);

            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            backgroundImage.SetDisplay(false);
            // ReScan comes after the display flags change; SetUpNavigation picks its branch from
            // these same flags.
            ReScan();
        }

        private void RefreshCollectionControlButtons()
        {
            collectionControlButtons.Clear();

            // Only Button-type remote actions become buttons. Missing metadata or controls give an
            // empty sequence instead of a null.
            var remoteAppActions =
                controller.CollectionMetaData?.RemoteControls?.Where(x => x.ActionType == RemoteAppActionType.Button)
                ?? new List<RemoteAppAction>();

            foreach (var remoteAppAction in remoteAppActions)
            {
                collectionControlButtons.Add(CollectionRemoteActionButton.Create(
                    actionButtonTemplate.CloneTree(),
                    remoteAppAction));
            }
        }

        private void ShowLoading()
        {
            // Like ShowError, this drops any pending edits without submitting them.
            ToggleEditMode(false);

            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            backgroundImage.SetDisplay(false);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            backgroundImage.SetDisplay(true);
            ReScan();

            // Focus is scheduled on the content's scheduler and not applied at once, so it runs
            // after the newly displayed content has been processed.
            content.schedule.Execute(RefreshOrFocusDefault);
        }

        /// <summary>
        /// The single place where edit mode starts and ends. Turning it on snapshots the order and
        /// adds overlays. Turning it off removes overlays, optionally submits, and resets the edit
        /// buffers.
        /// </summary>
        private void ToggleEditMode(bool on, bool triggerUpdate = false)
        {
            editModeActive = on;

            // The playlist button is hidden while editing. It comes back only for playlists that
            // contain a route tile, matching OnLoaded's rule.
            startPlaylistButton.SetDisplay(!on && controller?.CollectionMetaData?.IsPlaylist == true &&
                                           controller.TileModels?.Any(x => x is RouteTileViewModel) == true);
            sortButton.SetVisible(!on);
            startEditButton.SetDisplay(!on);
            finishEditButton.SetDisplay(on);

            // The focused toggle button is about to be hidden, so focus moves to its counterpart.
            if (on && startEditButton.IsFocused())
            {
                Focus(finishEditButton);
            }

            if (!on && finishEditButton.IsFocused())
            {
                Focus(startEditButton);
            }

            results.LoadedTiles.ForEach(t => t.SetCollectionEditMode(on));

            if (editModeActive)
            {
                // The working order starts as the controller's current container order.
                pendingOrderedItems = controller.TileContainers.Select(tc => tc.ViewModel).ToList();

                foreach (var tile in results.LoadedTiles)
                {
                    var vm = results.GetViewModelForTile(tile);
                    if (vm != null)
                    {
                        // The overlay goes into the tile's parent and is stretched over it, so it
                        // sits over the tile without being part of the tile's own tree.
                        var root = tile.Root.parent;
                        var overlay = CreateEditOverlay(tile, vm);
                        root.Add(overlay);
                    }
                }
            }
            else
            {
                // Cleanup any edit overlays
                foreach (var loadedTile in results.LoadedTiles)
                {
                    // Q returns the first match, so each tile parent is expected to hold at most
                    // one overlay.
                    loadedTile.Root.parent.Q(classes: "edit-overlay")?.RemoveFromHierarchy();
                }

                if (triggerUpdate)
                {
                    // Only the finish button passes triggerUpdate. The order list is sent only if
                    // something moved.
                    controller.ProcessEdit(itemsToRemove, orderChanged ? pendingOrderedItems : null);
                }

                pendingOrderedItems = null;
                itemsToRemove.Clear();
                orderChanged = false;
            }
        }

        private VisualElement CreateEditOverlay(Tile tile, BaseTileViewModel vm)
        {
            // The overlay root does not take pointer events itself; its child buttons still do.
            var root = (TemplateContainer)UitkTileAssets.GetCollectionEditOverlay().Instantiate();

            root.pickingMode = PickingMode.Ignore;
            root.AddToClassList("edit-overlay");
            root.AddToClassList("disallow-hierarchy-discovery");
            root.StretchToParentSize();

            var bg = root.AssertQ("Background");
            // The removed state comes from itemsToRemove, so a tile the lazy grid recreates still
            // shows its mark.
            bg.EnableInClassList("removed", itemsToRemove.Contains(vm));
            bg.EnableInClassList("delete-mode", tile is RouteTile {ShowsVideoInfo: true});
            bg.EnableInClassList("custom-order-mode", CanReorderItems);

            var deleteButton = root.AssertQ<Button>("DeleteButton");
            // Marking is idempotent: a second press does not add the view model again. Focus then
            // returns to the tile.
            deleteButton.Clicked(() =>
            {
                if (!itemsToRemove.Contains(vm))
                {
                    itemsToRemove.Add(vm);
                }

                bg.AddToClassList("removed");
                Focus(tile.Root.parent);
            });

            if (CanReorderItems && pendingOrderedItems != null)
            {
                // The label is 1-based. For example, index 0 of 3 items shows "1" with MoveLeft
                // disabled and MoveRight enabled.
                var index = pendingOrderedItems.FindIndex(tc => tc == vm);
                root.AssertQ<Label>("OrderLabel").text = (index + 1).ToString();

                var moveLeft = root.AssertQ<Button>("MoveLeft");
                var moveRight = root.AssertQ<Button>("MoveRight");

                moveLeft.Clicked(() => MoveTile(vm, -1));
                moveRight.Clicked(() => MoveTile(vm, 1));

                moveLeft.SetSoftEnabled(index > 0);
                moveRight.SetSoftEnabled(index < pendingOrderedItems.Count - 1);
            }

            return root;
        }

        /// <summary>
        /// Swaps an item with its neighbour (direction -1 or 1). For example, moving index 2 by +1
        /// in a list of 3 gives newIndex 3, which is out of range, so nothing changes.
        /// </summary>
        private void MoveTile(BaseTileViewModel vm, int direction)
        {
            var currentIndex = pendingOrderedItems.FindIndex(tc => tc == vm);
            var newIndex = currentIndex + direction;

            if (newIndex < 0 || newIndex >= pendingOrderedItems.Count)
            {
                return;
            }

            var otherVm = pendingOrderedItems[newIndex];

            (pendingOrderedItems[currentIndex], pendingOrderedItems[newIndex]) = (pendingOrderedItems[newIndex], pendingOrderedItems[currentIndex]);

            // The grid is swapped in step with the list so tile positions keep matching
            // pendingOrderedItems indexes.
            results.SwapTiles(currentIndex, newIndex);

            // Only the two swapped items change index, so only their overlays are refreshed.
            foreach (var tile in results.LoadedTiles)
            {
                var vmForTile = results.GetViewModelForTile(tile);
                if (vmForTile == vm || vmForTile == otherVm)
                {
                    UpdateEditOverlayState(tile, vmForTile);
                }
            }

            orderChanged = true;
        }

        /// <summary>
        /// Does nothing when the tile has no overlay, reordering is off, or the view model is not
        /// in the working order.
        /// </summary>
        private void UpdateEditOverlayState(Tile tile, BaseTileViewModel vm)
        {
            var overlay = tile.Root.parent.Q(classes: "edit-overlay");
            if (overlay == null || !CanReorderItems)
            {
                return;
            }

            var index = pendingOrderedItems.FindIndex(tc => tc == vm);
            if (index < 0)
            {
                return;
            }

            overlay.AssertQ<Label>("OrderLabel").text = (index + 1).ToString();

            var moveLeft = overlay.AssertQ<Button>("MoveLeft");
            var moveRight = overlay.AssertQ<Button>("MoveRight");

            moveLeft.SetSoftEnabled(index > 0);
            moveRight.SetSoftEnabled(index < pendingOrderedItems.Count - 1);
        }

        /// <summary>
        /// The grid creates tiles lazily, so tiles that appear during editing get edit mode and an
        /// overlay here instead of in ToggleEditMode.
        /// </summary>
        private void OnTileLoaded(Tile tile, BaseTileViewModel vm)
        {
            if (!editModeActive)
            {
                return;
            }

            tile.SetCollectionEditMode(true);

            var root = tile.Root.parent;
            var overlay = CreateEditOverlay(tile, vm);
            root.Add(overlay);
        }

        /// <summary>
        /// Returns true for clicks handled here. In edit mode every click is consumed: a marked
        /// tile is unmarked, and an unmarked one sends focus to its delete button.
        /// </summary>
        private bool OnTileClicked(Tile tile, BaseTileViewModel vm)
        {
            if (editModeActive)
            {
                var overlay = tile.Root.parent.Q(classes: "edit-overlay");

                if (itemsToRemove.Contains(vm))
                {
                    itemsToRemove.Remove(vm);
                    overlay.AssertQ("Background").RemoveFromClassList("removed");
                }
                else
                {
                    ReScan();
                    Focus(overlay.AssertQ<Button>("DeleteButton"));
                }

                return true;
            }

            // Outside edit mode, a click is taken over only when the address carries a workout
            // selection id and the tile is a route.
            if (Address.TryGetParameter("workout-selection-id", out var workoutSelectionId))
            {
                if (TryHandleSearchWorkoutSelection(workoutSelectionId, vm))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // In the loading view only the status bar and content menu can be reached.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, default, default, contentMenu, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar);

                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                // In the error view the retry button is the default and links up to the status bar
                // and left to the content menu.
                statusBar.NestedNavigation(navigation, default, tryAgainButton, contentMenu, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation)
                    .Up(statusBar)
                    .Left(contentMenu);

                navigation.Default = tryAgainButton;
            }
            else
            {
                statusBar.NestedNavigation(navigation, default, content, contentMenu, default);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(content));

                description.Navigation(navigation)
                    .Down(actionButtons, results)
                    .Up(statusBar)
                    .Left(contentMenu)
                    .Right(sortButton);

                startPlaylistButton.Navigation(navigation)
                    .Down(results)
                    .Up(description, statusBar)
                    .Left(actionButtons, contentMenu)
                    .Right(actionButtons, sortButton);

                startEditButton.Navigation(navigation)
                    .Down(results)
                    .Up(description, statusBar)
                    .Left(actionButtons, contentMenu)
                    .Right(actionButtons, sortButton);

                finishEditButton.Navigation(navigation)
                    .Down(results)
                    .Up(description, statusBar)
                    .Left(actionButtons, contentMenu)
                    .Right(actionButtons, sortButton);

                foreach (var controlsButton in collectionControlButtons.Children())
                {
                    controlsButton.Navigation(navigation)
                        .Down(sortButton, results)
                        .Up(description, statusBar)
                        .Left(actionButtons, contentMenu)
                        .Right(actionButtons, sortButton);
                }

                sortButton.Navigation(navigation)
                    .Left(actionButtons, description, contentMenu)
                    .Up(actionButtons, description, statusBar)
                    .Down(results);

                // The children are copied with ToList before navigation is attached to each one.
                foreach (var el in results.Children().ToList())
                {
                    el.Navigation(navigation)
                        .Down(results)
                        .Up(results, sortButton.Or(actionButtons), description, statusBar)
                        .Right(results)
                        .Left(results, contentMenu);
                }

                SetUpEditOverlaysNavigation(navigation);

                // The grid is the default target, and the content menu is used when the grid has
                // nothing to offer.
                navigation.Default = results.Or(contentMenu);
            }
        }

        /// <summary>
        /// Without reordering, the delete button leads back to the tile in every direction. With
        /// reordering, MoveLeft, MoveRight and delete form a left-to-right chain whose ends and
        /// vertical moves return to the tile.
        /// </summary>
        private void SetUpEditOverlaysNavigation(INavigationSetup navigation)
        {
            if (editModeActive == false)
            {
                return;
            }

            foreach (var loadedTile in results.LoadedTiles)
            {
                var tilesParent = loadedTile.Root.parent;
                var overlay = tilesParent?.Q(classes: "edit-overlay");
                if (overlay != null)
                {
                    var deleteButton = overlay.AssertQ<Button>("DeleteButton");
                    if (!CanReorderItems)
                    {
                        deleteButton.Navigation(navigation).Left(tilesParent).Right(tilesParent).Up(tilesParent).Down(tilesParent);
                    }
                    else
                    {
                        var moveLeft = overlay.AssertQ<Button>("MoveLeft");
                        var moveRight = overlay.AssertQ<Button>("MoveRight");
                        
                        moveLeft.Navigation(navigation).Left(tilesParent).Right(moveRight).Up(tilesParent).Down(tilesParent);
                        moveRight.Navigation(navigation).Left(moveLeft).Right(deleteButton).Up(tilesParent).Down(tilesParent);
                        deleteButton.Navigation(navigation).Left(moveRight).Right(tilesParent).Up(tilesParent).Down(tilesParent);
                    }
                }
            }
        }

        private void OnScroll(ScrollView scrollView)
        {
            // Remaining scroll distance is content height minus viewport height minus offset. For
            // example, 3000 − 1000 − 1900 = 100 is under 150, so more items are requested.
            if (scrollView.contentContainer.contentRect.height - scrollView.contentRect.height -
                scrollView.scrollOffset.y >= 150)
            {
                return;
            }

            // Five or fewer tiles never trigger loading more.
            if (results.childCount <= 5)
            {
                return;
            }

            controller.LoadMore();
        }

        /// <summary>
        /// Picks a route for the workout named by the address, then returns to a search screen in
        /// the stack if there is one, otherwise closes this screen. Empty ids and non-route tiles
        /// are left to default handling.
        /// </summary>
        private bool TryHandleSearchWorkoutSelection(string workoutId, BaseTileViewModel vm)
        {
            if (string.IsNullOrEmpty(workoutId))
            {
                return false;
            }

            if (vm is not RouteTileViewModel routeVm)
            {
                return false;
            }

            UIController.Instance.AppCommandDispatcher.Dispatch(
                new SelectRouteForWorkoutCommand(workoutId, routeVm.RouteId));

            var searchScreen = Screens.GetScreen(s =>
                s is IAddressableScreen
                {
                    Address.ScreenType: ScreenType.SearchScreen
                }
            );

            if (searchScreen != null)
            {
                Screens.PopTo(searchScreen);
            }
            else
            {
                Screens.Pop(this);
            }

            return true;
        }

        /// <summary>
        /// Container update requests go straight to the controller.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate() => controller.RequestContainerUpdate();
    }
}
