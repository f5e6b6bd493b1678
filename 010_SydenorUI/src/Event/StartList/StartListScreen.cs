/*
 * Provides the desktop and mobile variants of the event start-list screen. The desktop variant
 * adds directional navigation: UpdateNavigation clears the graph and rebuilds it from the current
 * state. While loading, only the cancel button is reachable; otherwise the close button, six
 * filter controls and the visible rider rows are linked up, down, left and right. The graph is
 * rebuilt on initialization, on Start, when loading toggles and when the list's visible items
 * change. Focus changes flow back to the list, so the rider row under the focused control becomes
 * selected. The mobile variant only swaps in the mobile title view and sets a bottom margin.
 */
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Title;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Event.StartList
{
    /// <summary>
    /// Desktop start list with a navigation graph that follows the current loading and list state.
    /// </summary>
    public class StartListScreenDesktop : StartListScreenBase
    {
        private UINavigation navigation;

        protected override void Initialize()
        {
            base.Initialize();
            
            navigation = AddComponent<UINavigation>();
            // Keeps the list's selected row in step with keyboard or controller focus.
            navigation.FocusChanged = OnSelectedGameObjectChanged;
            
            // Rider nodes come from the list, so the graph must be rebuilt whenever its visible
            // items change.
            racersListView.OnVisibleItemsChanged.AddListener(UpdateNavigation);
            
            UpdateNavigation();
        }

        protected override void Start()
        {
            base.Start();
            // Rebuilt again after base.Start so the graph reflects the state once Start has run.
            UpdateNavigation();
        }
        
        protected override TitleViewBase CreateTitleView()
        {
            return Create<TitleViewDesktop>(transform);
        }

        private void OnSelectedGameObjectChanged()
        {
            var selected = navigation.Selected.Rect;
            if (selected == null)
            {
                return;
            }
        
            // Only focus inside a scroll view maps to a rider row; focus on the title or filter
            // controls is ignored.
            if (selected.GetComponentInParent<UIScrollView>() == null)
            {
                return;
            }
        
            // This can be null if the focused object has no RacersListItemView ancestor; it is
            // passed on as is.
            var item = selected.GetComponentInParent<RacersListItemView>();
            racersListView.SetSelectedItem(item);
        }

        public override void ShowLoading(bool show)
        {
            base.ShowLoading(show);
            // Loading toggles whether the waiting indicator owns navigation, so the graph must be
            // rebuilt.
            UpdateNavigation();
        }

        private void UpdateNavigation()
        {
            if (!navigation.enabled)
            {
                return;
            }

            // Each call rebuilds from scratch; nodes added in earlier calls are discarded.
            navigation.Clear();

            // While waiting, the cancel button is the only reachable node and becomes the default.
            if (waitingIndicator.Active)
            {
                var cancel = navigation.Add(waitingIndicator.CancelButton.ButtonComponent);
                navigation.Default = cancel;
                return;
            }

            var close = navigation.Add(titleView.CloseButton.ButtonComponent);
            navigation.Default = close;

            var (nameSortButton, ftpSortButton, ascendingButton, descendingButton, searchButton, searchInput) = GetFilterNodes();

            var (riderNodes, firstRiderNode, lastRiderNode) = NavigationNodesFactory.GetListNodes(navigation, racersListView);
            // Rider rows get their links from the factory, with the close button and the search
            // input passed as their neighbours.
            NavigationNodesFactory.CreateListNavigation(riderNodes, close, close, close, searchInput);

            // With an empty list both rider nodes are null, so Right falls back to the name sort
            // button and Up to the search input.
            close.Down(searchInput).Left(searchInput).Right(firstRiderNode ?? nameSortButton).Up(lastRiderNode ?? searchInput);

            // The filter row chains left to right from name sort to search input, and the search
            // input's Right wraps back to close.
            nameSortButton.Left(close).Right(ftpSortButton).Down(firstRiderNode).Up(close);
            ftpSortButton.Left(nameSortButton).Right(ascendingButton).Down(firstRiderNode).Up(close);
            ascendingButton.Left(ftpSortButton).Right(descendingButton).Down(firstRiderNode).Up(close);
            descendingButton.Left(ascendingButton).Right(searchButton).Down(firstRiderNode).Up(close);
            searchButton.Left(descendingButton).Right(searchInput).Down(firstRiderNode).Up(close);
            searchInput.Left(searchButton).Right(close).Down(firstRiderNode).Up(close);
            
            // Called once all links are set, so the topology is computed from the complete graph.
            navigation.UpdateTopology();
        }

        /// <summary>
        /// Adds the six filter controls in a fixed order and returns their nodes for linking.
        /// </summary>
        private (Node nameSortButton, Node ftpSortButton, Node ascendingButton, Node descendingButton, Node searchButton, Node searchInput)
            GetFilterNodes()
        {
            var nameSortButton = navigation.Add(RacersFilterView.NameSortButton.ButtonComponent);
            var ftpSortButton = navigation.Add(RacersFilterView.FtpSortButton.ButtonComponent);
            var ascendingButton = navigation.Add(RacersFilterView.AscendingButton.ButtonComponent);
            var descendingButton = navigation.Add(RacersFilterView.DescendingButton.ButtonComponent);
            var searchButton = navigation.Add(RacersFilterView.SearchButton.ButtonComponent);
            var searchInput = navigation.Add(RacersFilterView.SearchInput.InputFieldComponent);
            
            return (nameSortButton, ftpSortButton, ascendingButton, descendingButton, searchButton, searchInput);
        }
    }
    
    /// <summary>
    /// Differs from the base only in its title view and a 35-unit bottom margin.
    /// </summary>
    public class StartListScreenMobile : StartListScreenBase
    {
        protected override TitleViewBase CreateTitleView()
        {
            return Create<TitleViewMobile>(transform);
        }

        protected override int BottomMargin => 35;
    }
}
