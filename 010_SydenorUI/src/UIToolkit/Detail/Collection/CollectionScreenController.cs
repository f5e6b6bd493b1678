/*
 * Loads a collection detail container for the screen's address and keeps its tile containers. It
 * pages in more tiles in blocks of 48 until a short page arrives. LoadContent and LoadMore share
 * one CancellationTokenSource, so starting either cancels the other. After each await, a cancelled
 * or destroyed controller discards its result. Sort settings come from the collection metadata,
 * and applying a new sort rewrites the address and reloads. Edits are sent as an
 * UpdateCollectionCommand built from the current tile containers. Awake must run first, since it
 * sets screen and contentProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sort;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Search.Sort;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;


namespace Sydenor.UI.UIToolkit.Detail.Collection
{
    public class CollectionScreenController : UitkScreenController
    {
        private CollectionScreen screen;
        private IContentProvider contentProvider;
        private CancellationTokenSource cts;

        private readonly List<ITileContainer> tileContainers = new List<ITileContainer>();

        private CollectionDetailContainer container;
        /// <summary>
        /// This is false until a full load finishes and while a page is in flight. That blocks
        /// paging in those windows.
        /// </summary>
        private bool canLoadMore;

        public ContentContainerMetaData MetaData => container?.MetaData;
        public CollectionMetaData CollectionMetaData => container?.CollectionMetaData;
        public SortSettings? SortSettings { get; private set; }

        /// <summary>
        /// Each access builds a new list.
        /// </summary>
        public IReadOnlyList<BaseTileViewModel> TileModels => tileContainers.Select(x => x.ViewModel).ToList();
        public IReadOnlyList<ITileContainer> TileContainers => tileContainers;

        protected override void Awake()
        {
            base.Awake();

            contentProvider = IoC.Get<IContentProvider>();

            screen = baseScreen as CollectionScreen;
        }

        public void LoadContent()
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();

            canLoadMore = false;

            LoadContainer(screen.Address, cts.Token).AsyncCall();
        }

        public void LoadMore()
        {
            if (!canLoadMore)
                return;

            cts?.Cancel();
            cts = new CancellationTokenSource();

            LoadMore(screen.Address, cts.Token).AsyncCall();
        }

        public void OpenSortPanel()
        {
            if (SortSettings == null)
                return;

            var sortingScreen = UitkScreensManager.Instance.InstantiateScreen<SortingScreen>();
            sortingScreen.SetSort(SortSettings.Value);
            sortingScreen.OnSortApply = SortUpdated;

            Screens.Push(sortingScreen);
        }

        public void ProcessEdit(List<BaseTileViewModel> tilesToRemove, List<BaseTileViewModel> newOrder)
        {
            // ToDictionary throws if two tile containers share one view model.
            var containersByViewModel = tileContainers.ToDictionary(tc => tc.ViewModel);

            var viewModelsToRemove = new HashSet<BaseTileViewModel>(tilesToRemove);
            var itemsToRemove = tileContainers.Where(tc => viewModelsToRemove.Contains(tc.ViewModel)).ToArray();
            // View models in newOrder with no matching container are skipped. A null newOrder is
            // passed on as null.
            var newItemsOrder = newOrder != null ? newOrder.Select(vm => containersByViewModel.GetValueOrDefault(vm))
                .Where(tc => tc != null).ToArray() : null;

            var command = new UpdateCollectionCommand(screen.Address, itemsToRemove, newItemsOrder);
            UIController.Instance.AppCommandDispatcher.Dispatch(command);
        }

        public void RequestContainerUpdate()
        {
            screen.Address.WithCacheOmit(true);

            LoadContent();
        }

        // Private API
        private void SortUpdated(SortSettings newSort)
        {
            // Re-applying the same sort does nothing and does not reload.
            if (SortSettings != null && SortSettings.Value.Equals(newSort))
                return;

            SortSettings = newSort;
            screen.OnSortUpdated(SortSettings.Value);
            var previousScreenType = screen.Address.ScreenType;
            // The sort is applied by rebuilding the address while keeping the previous screen
            // type.
            screen.Address = new BasicScreenAddress(SortSettings.Value.UpdateAddress(screen.Address), previousScreenType);
            LoadContent();
        }

        private async Task LoadContainer(IAddressable address, CancellationToken ct)
        {
            IContentContainer container;
            try
            {
                container = await contentProvider.GetContentContainerAsync(address, true, ct);
            }
            catch (FailedToLoadContentException ex)
            {
                // A cancelled load ends quietly with no error shown. Other failures show the error
                // state.
                if (ex.InnerException is OperationCanceledException)
                    return;

                screen.ShowError();
                return;
            }

            // A newer request or a destroyed screen makes this result stale, so it is ignored.
            if (ct.IsCancellationRequested || IsDestroyed)
                return;

            if (container is not CollectionDetailContainer castedContainer)
            {
                Log.Error("Container loaded for {Address} has wrong type {Type}, should be CollectionDetailContainer",
                    address, container.GetType());
                screen.ShowError();
                return;
            }

            this.container = castedContainer;
            canLoadMore = this.container.CanLoadMore;

            // A full load replaces the tile list, and it keeps only the containers that are tiles.
            tileContainers.Clear();
            tileContainers.AddRange(this.container.Containers.OfType<ITileContainer>().ToList());

            // With no sort options the earlier SortSettings stays. If none was ever set,
            // OpenSortPanel returns early.
            if (this.container.CollectionMetaData.SortOptions != null)
            {
                if (this.container.CollectionMetaData.IsPlaylist)
                {
                    SortSettings = new SortSettings(AddCustomSortingOptions(this.container.CollectionMetaData.SortOptions), address);
                }
                else
                {
                    SortSettings = new SortSettings(this.container.CollectionMetaData.SortOptions, address);
                }
            }

            screen.OnLoaded();
        }

        private SortSettingsOptions AddCustomSortingOptions(SortSettingsOptions options)
        {
            // Supported keys such as ["name", "date"] become ["order", "name", "date"], with
            // "order" ascending as the default.
            return new SortSettingsOptions(
                options.SupportedSortKeys.Prepend("order").ToList(),
                "order",
                SortOrder.Ascending
            );
        }

        private async Task LoadMore(IAddressable address, CancellationToken ct)
        {
            // Cleared up front so that repeated LoadMore calls return early while this page loads.
            canLoadMore = false;

            IReadOnlyList<IContentContainer> containers;
            try
            {
                // The offset is the current tile count. With 96 tiles loaded, it requests 48
                // starting at 96.
                containers = await contentProvider.LoadMoreAsync(address,
                    new RangeLoadMoreContext(this.tileContainers.Count, 48), ct);
            }
            catch (FailedToLoadContentException ex)
            {
                if (ex.InnerException is OperationCanceledException)
                    return;

                // On failure canLoadMore stays false, so paging stops until LoadContent runs
                // again.
                Log.Error("Failed to load more content for address {Address}: {Error}", address, ex);
                return;
            }

            if (ct.IsCancellationRequested || IsDestroyed)
                return;

            // This local list shadows the field, which is reached through this.
            var tileContainers = containers.OfType<ITileContainer>().ToList();
            // Only a full page allows another one. Getting 30 back stops paging, and getting 48
            // lets it continue.
            canLoadMore = tileContainers.Count >= 48;

            if (tileContainers.Count == 0)
                return;

            this.tileContainers.AddRange(tileContainers);
            screen.OnLoadedMore(tileContainers);
        }
    }
}
