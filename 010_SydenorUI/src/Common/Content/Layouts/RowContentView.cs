/*
 * Shows a vertically scrolling, lazily built list of rows, one for each child of a composite
 * content container, and derives one page state (loading, error or ready) from the rows' own
 * states. Set stores the child containers and turns on item updates. The lazy base then calls
 * CreateItem for each row and OnItemAdded, which initialises data rows with their container. Each
 * row reports its state changes back, and UpdatePageState folds them into one page state that
 * switches the loading overlay, the full screen error overlay and scrolling. Refresh
 * re-initialises existing rows in place, and the navigation methods link the rows top to bottom
 * for directional focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common.Content.Layouts
{
    public class RowContentView : UILazyScrollView<ContainerView>, IContentView, INavigableLegacy
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Child containers of the last composite given to Set or Refresh. CreateItem uses the row
        /// index as an index into this list, and ContainersLoaded reports whether it has been set.
        /// </summary>
        private IReadOnlyList<IContentContainer> contentContainers;
        private LoadingView loadingView;
        private ErrorScreenOverlayView errorView;
        private SimpleButton backToTopButton;
        private DetailPageBackgroundView backgroundView;
        /// <summary>
        /// Last state passed to StateChanged. GetBorderNodes only exposes row nodes while this is
        /// Ready.
        /// </summary>
        private DataLoadState currentState;
        /// <summary>
        /// True while the navigation selection sits inside a row view, updated on every focus
        /// change. It makes a Down press force another item to be added.
        /// </summary>
        private bool isSelectionInContainer;

        public bool ContainersLoaded() => contentContainers is not null;
        
        protected override void Initialize()
        {
            base.Initialize();
            
            // destory scrollbar
            Destroy(VerticalScrollBar.gameObject);
            
            Margins = new Insets(40f, 40f, 0f, 40f);
            loadingView = Create<LoadingView>(transform, "loadingView");
            errorView = Create<ErrorScreenOverlayView>(transform, "errorView");
            
            // The background is parented to the scrolled content, so it scrolls with the rows.
            // LayoutChildren keeps it as the first sibling so the rows draw over it.
            backgroundView = Create<DetailPageBackgroundView>(Content.transform, "backgroundView");
            backgroundView.Active = false;
            
            errorView.Active = false;

            // No back-to-top button exists on tvOS, so every later use checks it for null.
            if (!Platform.IsTvOs)
            {
                backToTopButton = ButtonFactory.Design3.Create(transform, "backToTopButton",
                    ButtonStyles.Close.LargeDark, icon: Resources.Load<Sprite>("Images/Design3/icon-arrow-up"),
                    action: BackToTop);
            }

            // Starts in Loading so the rows stay hidden behind the loading overlay until row
            // states say otherwise.
            StateChanged(DataLoadState.Loading);
        }
        protected override void OnEnable()
        {
            base.OnEnable();

            // Recomputes the page state on re-enable, because rows may have changed state while
            // the view was disabled.
            UpdatePageState();

            // Each time the page becomes visible again, failed rows get another load attempt and
            // ready rows are told the page reappeared.
            GetItems()
              .OfType<DataContainerView>()
              .Where(x => x.State == DataLoadState.Error)
              .ForEach(x => x.Reload());
            
            GetItems()
              .OfType<DataContainerView>()
              .Where(x => x.State == DataLoadState.Ready)
              .ForEach(x => x.OnPageReappeared());

            // The Down handler is added here and removed in OnDisable, so an enable/disable pair
            // leaves no extra subscription behind.
            var input = InputController.Instance;
            input.Down += OnNavigateDown;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            var input = InputController.Instance;
            input.Down -= OnNavigateDown;
        }

        private void OnNavigateDown()
        {
            if (isSelectionInContainer)
                ForceAddItem();
        }

        private void StateChanged(DataLoadState state)
        {
            currentState = state;
            // Empty is treated like Loading, so an empty page shows the loading overlay. Every
            // state other than Loading, Empty or Error hides both overlays.
            switch (state)
            {
                case DataLoadState.Empty:
                case DataLoadState.Loading:
                    ShowLoadingView(true);
                    break;
                
                case DataLoadState.Error:
                    ShowErrorView(true);
                    break;
                
                default:
                    ShowLoadingView(false);
                    ShowErrorView(false);
                    break;
            }
            
            // Navigation is rebuilt after every state change, because the focusable nodes differ
            // between the error button and the rows.
            NeedsNavigationUpdate?.Invoke();
        }

        private void UpdatePageState()
        {
            var items = GetItems();
            // With no rows created yet, the current page state is kept as it is.
            if (items.Count <= 0)
                return;

            // The page fails when every data row failed, or when any row marked necessary failed.
            // Example: with one optional row in Error and two rows Ready, the page has not failed.
            // If the failing row were necessary, it would have. If the created rows include no
            // data rows at all, All holds vacuously and the page counts as failed.
            var hasFailedItems = items.OfType<DataContainerView>().All(x => x.State == DataLoadState.Error) ||
                                 items.OfType<DataContainerView>()
                                   .Any(x => x.State == DataLoadState.Error && x.IsNecessaryForPage);
            // Ready needs at least one ready data row and every necessary row ready. For example,
            // an optional row still loading does not hold the page back.
            var containsReadyItem = items.OfType<DataContainerView>().Any(x => x.State == DataLoadState.Ready) &&
                                    items.OfType<DataContainerView>()
                                      .All(x => x.State == DataLoadState.Ready || !x.IsNecessaryForPage);

            // Error takes priority over Ready. Anything else, such as a necessary row still
            // loading, leaves the page in Loading.
            var state = hasFailedItems ? DataLoadState.Error : containsReadyItem ? DataLoadState.Ready : DataLoadState.Loading;
            
            StateChanged(state);
        }

        private void ContainerViewStateChanged(DataContainerView container, DataLoadState state)
        {
            UpdatePageState();
            // A row's state change can alter its height, so layout is redone as well.
            NeedsLayoutChildren = true;
        }
        
        protected override ContainerView CreateItem(int row)
        {
            var index = row;
            // Returns null when nothing has been set or when the row index lies past the last
            // container.
            if (contentContainers is null || contentContainers.Count <= index) return null;
            
            var container = contentContainers[index];
            var item = ContainerViewFactory.CreateContainerView(container, this);

            item.name = $"{row}-{container.Address.Path}";
            item.Width = Width;
            item.RowIndex = index;
            // Size changes trigger relayout and state changes feed UpdatePageState through
            // ContainerViewStateChanged.
            item.SizeChanged += () => NeedsLayoutChildren = true;
            item.StateChanged += state => ContainerViewStateChanged(item, state);
            // The lambda reads NeedsNavigationUpdate when it runs, so a handler assigned after the
            // row was created is still reached.
            item.NeedsNavigationUpdate = () => NeedsNavigationUpdate?.Invoke();
            
            NeedsNavigationUpdate?.Invoke();
            
            return item;
        }
        
        protected override void OnItemAdded(ContainerView item)
        {
            base.OnItemAdded(item);
            if (item is DataContainerView view)
            {
                // Data rows are initialised only once they are added, using the container at their
                // own row index.
                view.Init(contentContainers[view.RowIndex]);
            }
        }
        
        private void ShowLoadingView(bool show)
        {
            // The two overlays exclude each other: showing loading first hides the error overlay.
            if (show && errorView.Active)
                ShowErrorView(false);
            
            // While loading, rows are hidden and vertical scrolling is off. Hiding the loader
            // reverses both.
            itemsVisible = !show;
            loadingView.Active = show;
            Vertical = !show;
            NeedsLayoutChildren = true;
        }
        public Action RetryLoadCallback { get; set; }

        public (float Top, float Bottom) GetVerticalPosition(ContainerView item)
        {
            // guard: must have in impl registered card view
            if (GetItems().FirstOrDefault(i => i == item) is not { } next) return default;

            return default;
        }
        public void ShowErrorView(bool show)
        {
            if (show)
            {
                // The early returns make a repeated call with the same value a no-op. This also
                // stops ShowErrorView and ShowLoadingView from bouncing between each other, since
                // each one hides the other.
                if (errorView.Active)
                    return;

                if (loadingView.Active)
                    ShowLoadingView(false);
                
                errorView.Active = true;
                // The retry action is copied when the overlay is shown, so RetryLoadCallback must
                // be set before an error state for it to take effect.
                errorView.Retry = RetryLoadCallback;
                itemsVisible = false;
                // Item updates pause while the error covers the page and resume when the error is
                // hidden.
                EnableUpdateItems(false);
                errorView.SetAsLastSibling(); // content needs to be below the full screen error view
                Vertical = false;
            }
            else
            {
                if (!errorView.Active)
                    return;

                errorView.Active = false;
                itemsVisible = true;
                EnableUpdateItems(true);
                Vertical = true;
            }

            NeedsLayoutChildren = true;

            NeedsNavigationUpdate?.Invoke();
        }

        protected override void LayoutChildren()
        {
          base.LayoutChildren();

          // Content spans the full view width from the left edge. The base lays out the rows
          // inside it.
          Content.Width = Width;
          Content.Left = 0;

          loadingView.SetPreferredSize();
          // The loader keeps its preferred size and is centred in the view.
          loadingView.Center = Size/2;

        backgroundView.Position = Vector2.zero;
          backgroundView.Width = Width;
          SetItemLeft(backgroundView);
          backgroundView.SetAsFirstSibling();
          backgroundView.NeedsLayoutChildren = true;

          if (backToTopButton != null)
          {
              // The button is pinned 20 units in from the right and bottom edges.
              backToTopButton.Right = Width - 20;
              backToTopButton.Bottom = Height - 20;
          }

          if (errorView == null) return;

          errorView.Position = new Vector2(0, 0);
          // The error overlay is stretched to the full width and to the height that remains below
          // its top.
          errorView.Size = new Vector2(Width, Height - errorView.Top);
        }

        public void Set(IContentContainer container)
        {
          // Existing rows are removed before the container is checked, so a container that is not
          // composite leaves the view empty.
          Clear();
          if (container is not ICompositeContentContainer compConatiner)
          {
            Log.Warn("The row content view can handle only composite content containers! Container: {container}, Address: {Addr}",
          container.GetType().Name, container.Address);
            return;
          }
          SetBackground(compConatiner.MetaData?.Background);
          
          // No rows are built here. Enabling item updates lets the lazy base create them through
          // CreateItem, while the loading overlay stays until UpdatePageState sees ready rows.
          contentContainers = compConatiner.Containers;

          ShowLoadingView(true);
          EnableUpdateItems(true);

          NeedsLayoutChildren = true;
        }

        private void SetBackground(BackgroundImageViewModel data)
        {
            backgroundView.Active = data != null;
            if (data != null)
            {
                backgroundView.Set(data);
            }
        }

        private void Clear() => Clear(0);

        public void Refresh(IContentContainer container)
        {
            if (container is not ICompositeContentContainer comp)
            {
                Log.Warn("The row content view can handle only composite content containers! Container: {container}, Address: {Addr}",
              container.GetType().Name, container.Address);
                return;
            }
          
            SetBackground(comp.MetaData?.Background);
            
            var items = GetItems();
            // A null child list is treated as no children, so no row is re-initialised.
            var newContainers = comp.Containers ?? new List<IContentContainer>(); // loading/error states
            foreach (var con in newContainers)
            {
                // find old item
                if (con is ICompositeContentContainer { ContainersSet: false } or ICompositeContentContainer { IsFaulted: true })
                    continue;

                if (con is IDataContentContainer<IContentData> { Data: null })
                    continue;

                // Rows are matched by address using a comparer that ignores a common set of
                // excluded parameters, so an address that differs only in those still finds its
                // row. A child with no existing row is ignored here.
                var item = items.FirstOrDefault(x => x is DataContainerView view &&
                  ContentContainerAddress.CommonExcludedParametersComparer.Equals(view.Address, con.Address)) as DataContainerView;
                item?.Init(con);
            }
            
            // The new list replaces the old one, so rows created later use the refreshed
            // containers.
            contentContainers = comp.Containers;
            NeedsLayoutChildren = true;
        }

        public Action NeedsNavigationUpdate { get; set; }

        public (Node FirstNode, Node LastNode, List<Node> Nodes) GetBorderNodes(UINavigation navigation)
        {
            Node first = null;
            var nodes = new List<Node>();
            // While the error overlay is shown, its button is the only node.
            if (errorView != null && errorView.Active)
            {
                first = navigation.Add(errorView.ButtonComponent);
                nodes.Add(first);
            }
            else if (currentState == DataLoadState.Ready)
            {
                // Row nodes are collected only when the page is Ready, by concatenating each row's
                // left list in row order. In any other state the list stays empty and both nodes
                // are null.
                var items = GetItems().Where(item => item.HasNodes()).ToList();
                foreach (var item in items)
                {
                    var l = item.GetBorderNodes(navigation).LeftList;
                    if (l != null)
                       nodes.AddRange(l);
                }
                
                // Uses the first row's Left node. When no row has nodes, nodes is also empty, so
                // the result is null.
                first = items.Count > 0 ? items[0].GetBorderNodes(navigation).Left : nodes.FirstOrDefault();
            }

            return (nodes.FirstOrDefault(), first, nodes);
        }

        public void Navigation(UINavigation navigation, Node topLeftNeighbour, Node leftNeighbour, RectTransform leftRect)
        {
            // The focus hook is set on every navigation build, so isSelectionInContainer follows
            // the current selection.
            navigation.FocusChanged = () => OnNavigationFocusChanged(navigation);

            if (errorView != null && errorView.Active)
            {
              navigation.Add(errorView.ButtonComponent).Left(leftRect);
              return;
            }

            // Rows with empty content and rows without nodes are left out, so their neighbours
            // link straight across them.
            var items = GetItems().Where(x => x is not DataContainerView { EmptyContent: true }).Where(item => item.HasNodes()).ToList();
            for (var i = 0; i < items.Count; i++)
            {
                // Each row is linked to the rows directly above and below it in the filtered list.
                // The first row has no upper neighbour and the last has no lower one.
                ItemNavigation(navigation, items[i], i > 0 ? items[i - 1] : null, i < items.Count - 1 ? items[i + 1] : null, leftNeighbour, leftRect);
            }
        }

        private void ItemNavigation(UINavigation navigation, ContainerView item, ContainerView previousItem, ContainerView nextItem,
          Node leftNeighbour, RectTransform leftRect)
        {
          Node.NavBox prevNeighbours = null;
          if (previousItem != null)
          {
            prevNeighbours = previousItem.GetBorderNodes(navigation);
          }

          Node.NavBox nextNeighbours = null;
          if (nextItem != null)
          {
            nextNeighbours = nextItem.GetBorderNodes(navigation);
          }

          // Above comes from the previous row's bottom node, top rect and bottom list. Below comes
          // from the next row's top node, top rect and top list. The left neighbour and left rect
          // are shared by all rows.
          item.Navigation(navigation, new Node.NavBox(prevNeighbours?.Bottom, left: leftNeighbour, bottom: nextNeighbours?.Top,
            topRect: prevNeighbours?.TopRect, bottomRect: nextNeighbours?.TopRect, leftRect: leftRect, topList: prevNeighbours?.BottomList,
            bottomList: nextNeighbours?.TopList));
        }

        protected override void Update()
        {
            base.Update();
            
            if(backToTopButton != null)
                backToTopButton.Active = ContentOffset.y > 10;
        }

        private void OnNavigationFocusChanged(UINavigation navigation)
        {
            // True only when something is selected and its rect has a RowContentView on itself or
            // a parent. This may be any RowContentView, not only this one.
            isSelectionInContainer = navigation.Selected && navigation.Selected.Rect.GetComponentInParent<RowContentView>() != null;
        }
        
        private void BackToTop()
        {
            ContentOffsetY = 0;
        }
    }
}
