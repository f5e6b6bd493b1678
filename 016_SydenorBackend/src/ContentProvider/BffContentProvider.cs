/*
 * Serves content containers for addresses by fetching contract data from the content client and
 * turning it into client container objects. Single-address requests go through ContentTreeBuilder,
 * which calls back into GetContentContainerBffAsync; that method reads through a three-minute
 * in-memory composite cache. Load-more requests call the client directly and skip that cache.
 * Composite data is built recursively, and leaf data containers are handed to the first matching
 * builder. An API error with code ContentAddressNotSupported, or any build failure other than
 * cancellation, surfaces as ContentAddressNotSupportedException. Container-update messages
 * invalidate matching cache entries, and a language change clears the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Content;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Cache;
using Sydenor.Backend.ContentProvider.Cache;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Container.Builder;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Workout;
using Sydenor.Http.Auth.Exceptions;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.ContentProvider
{
    public class BffContentProvider : EventAggregatorSubscriber, IContentProvider, IUserMandatoryDataLoader,
        IHandle<ContainerUpdatedMessage>, IHandle<SelectedLanguageChangedMessage>
    {
        // Fields
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Order matters: BuildDataContainer takes the first builder whose CanBuild accepts the
        /// entity type, so when two builders accept the same type the earlier one wins. The array
        /// is static and shared by every provider instance.
        /// </summary>
        private static readonly IContainerBuilder[] Builders =
        {
            new RouteContainerBuilder(),
            new WorkoutContainerBuilder(),
            new TrainingPlanContainerBuilder(),
            new ControlWorkoutContainerBuilder(),
            new EventContainerBuilder(),
            new EventInvitationContainerBuilder(),
            new AchievementContainerBuilder(),
            new ChallengeContainerBuilder(),
            new LongTermChallengeContainerBuilder(),
            new RewardContainerBuilder(),
            new GlobalChallengeContainerBuilder(),
            new FriendContainerBuilder(),
            new QuestLogContainerBuilder(),
            new WeeklyGoalsContainerBuilder(),
            new GarageContainerBuilder(),
            new SpecialContainerBuilder(),
            new ClubContainerBuilder(),
            new CommunityContainerBuilder(),
        };

        private readonly IBffContentClient contentClient;

        private readonly IWorkoutManager workoutManager;

        private readonly IRouteManager routeManager;

        /// <summary>
        /// Keyed by address plus the force-load flag, and filled by ContentResponseCacheProvider
        /// through the content client. The message handlers below invalidate entries in this cache.
        /// </summary>
        private readonly ISydenorCache<ContentAddressCacheKey, IContentContainerContractData> contentOutputCache;
        private readonly ContentTreeBuilder treeBuilder;

        /// <summary>
        /// Set only by MandatoryDataInit; it stays false until that method has run and succeeded.
        /// </summary>
        public bool MandatoryDataReady { get; private set; }

        // Construction
        public BffContentProvider(IBffContentClient contentClient, ICurrentDateTimeProvider dateTimeProvider, ISydenorCacheBuilderFactory cacheBuilderFactory,
            IWorkoutManager workoutManager, IRouteManager routeManager) : base(messenger: null, subscribeBeginOnUIThread: true)
        {
            this.contentClient = contentClient;
            this.workoutManager = workoutManager;
            this.routeManager = routeManager;

            // Entries stay valid for three minutes, the cache has no size limit, and nothing is
            // persisted, so a restart begins with an empty cache.
            this.contentOutputCache = cacheBuilderFactory
                .GetCompositeCacheBuilder<ContentAddressCacheKey, IContentContainerContractData>(
                    name: "content-provider-cache",
                    itemProviderCreator: (setup) => new ContentResponseCacheProvider(contentClient, dateTimeProvider, setup))
                .WithDefaultItemTimeValidity(TimeSpan.FromMinutes(3))
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .BuildComposite();

            // The tree builder receives the private fetch method as a delegate, so every tree load
            // goes through the output cache and the exception mapping in
            // GetContentContainerBffAsync.
            this.treeBuilder = new ContentTreeBuilder(this, this.GetContentContainerBffAsync);
        }

        // Methods
        public async Task<IContentContainer> GetContentContainerAsync(IAddressable address, bool forceLoad = false, CancellationToken ct = default)
        {
            // forceLoad and the token are passed through unchanged; forceLoad ends up in the cache
            // key built by GetContentContainerBffAsync.
            return await this.treeBuilder.BuildAsync(address, forceLoad, ct);
        }

        public async Task<IReadOnlyList<IContentContainer>> LoadMoreAsync(IAddressable address, ILoadMoreContext context, CancellationToken ct = default)
        {
            // Load-more pages are never cached; each call reaches the BFF client.
            return await LoadMoreBffAsync(this.contentClient, address, context, ct);
        }

        public Task<bool> InitializeContentProvider(CancellationToken ct = default)
        {
            // The sync task goes to AsyncCall and is not awaited, so this method neither waits for
            // the workout-of-the-day sync nor sees its later failures. It reports true unless the
            // call throws before returning its task.
            this.workoutManager.SyncWorkoutOfTheDayAsync(ct).AsyncCall();
            
            return Task.FromResult(true);
        }

        /// <summary>
        /// Converts any exception from initialization into false with a warning, so callers get a
        /// boolean result and never an exception. MandatoryDataReady always mirrors the returned
        /// value.
        /// </summary>
        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            try
            {
                MandatoryDataReady = await InitializeContentProvider(ct);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to initialize the content provider!");
                MandatoryDataReady = false;
            }
            
            return MandatoryDataReady;
        }

        private async Task<IContentContainer> GetContentContainerBffAsync(IAddressable address, bool forceLoad = false, CancellationToken ct = default)
        {
            IContentContainerContractData container;

            try
            {
                // forceLoad is part of the key, so the cache provider receives it along with the
                // address.
                var key = new ContentAddressCacheKey(address: address, forceLoad: forceLoad);
                // A forced refresh is used when the address asks to skip the cache or the
                // development setting demands fresh API data; otherwise a still-valid entry
                // younger than three minutes is reused.
                container = address.ShouldSkipCache || AppConfig.Development.AlwaysRefreshFromApi
                    ? await this.contentOutputCache.GetForceRefreshAsync(key, ct)
                    : await this.contentOutputCache.GetAsync(key, ct);
            }
            catch (BffApiErrorException ex) when (IsAddressNotSupported(ex))
            {
                // The original API exception is dropped; callers see only that this provider
                // cannot serve the address.
                throw new ContentAddressNotSupportedException(this, address);
            }
            catch (Exception ex)
            {
                // Expected failures are filtered out of logging inside HandleOnFetchExceptions;
                // either way the bare throw rethrows the original exception with its stack trace.
                HandleOnFetchExceptions(address, ex);
                throw;
            }

            try
            {
                // Building sits in its own try block so that build errors are mapped differently
                // from fetch errors: an unsupported entity type is logged and then reported as an
                // unsupported address.
                return await BuildContainer(container, ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unchanged, so a cancelled build is not reported as
                // an unsupported address.
                throw; 
            }
            catch (Exception ex)
            {
                // InnerException may be null, and the conditional access then logs null for the
                // inner message.
                Log.Error(ex, "BFF Content provider - Container build failed! [Addr: {Address}, Err: {Error}], InnerError: {InnerError}]", address, ex.Message, ex.InnerException?.Message);
                throw new ContentAddressNotSupportedException(this, address);
            }
        }

        private async Task<IReadOnlyList<IContentContainer>> LoadMoreBffAsync(IBffContentClient client, IAddressable address, ILoadMoreContext context, CancellationToken ct = default)
        {
            // Parameter values are flattened to strings with ToString, because the BFF content
            // address carries string parameters only.
            var contentAddress = new ContentAddress()
            {
                Path = address.Path,
                Parameters = address.Parameters.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString())
            };
            
            List<IContentContainerContractData> response;
            
            try
            {
                // A token context pages by continuation token and a range context by offset, each
                // with its own limit. Any other context type throws ArgumentException inside this
                // try, so the generic catch below sees it; because it is not one of the expected
                // kinds, HandleOnFetchExceptions logs it before it is rethrown.
                response = context switch
                {
                    TokenLoadMoreContext tokenContext => await client.LoadMoreAsync(
                        contentAddress, tokenContext.Limit, continuationToken: tokenContext.Token, ct: ct),
                    RangeLoadMoreContext rangeContext => await client.LoadMoreAsync(
                        contentAddress, rangeContext.Limit, offset: rangeContext.Offset, ct: ct),
                    _ => throw new ArgumentException("Unsupported load more context type.", nameof(context))
                };
            }
            catch (BffApiErrorException ex) when (IsAddressNotSupported(ex))
            {
                throw new ContentAddressNotSupportedException(this, address);
            }
            catch (Exception ex)
            {
                HandleOnFetchExceptions(address, ex);
                throw;
            }
            
            try
            {
                // All containers of the page are built concurrently; Task.WhenAll returns the
                // results in the same order as the response.
                var tasks = response.Select(c => BuildContainer(c, ct));
                var containers = await Task.WhenAll(tasks);
                
                return containers.ToList();
            }
            catch (OperationCanceledException)
            {
                throw; 
            }
            catch (Exception ex)
            {
                // Unlike the single-address path, this log entry omits the inner exception
                // message.
                Log.Error(ex, "BFF Content provider - Container build failed! [Addr: {Address}, Err: {Error}]", address, ex.Message);
                throw new ContentAddressNotSupportedException(this, address);
            }
        }

        private async Task<IContentContainer> BuildContainer(IContentContainerContractData container, CancellationToken ct = default)
        {
            // Composite containers recurse through their children, while data containers are built
            // synchronously by a builder. Any other contract type throws, which the callers turn
            // into ContentAddressNotSupportedException.
            return container switch
            {
                ContentCompositeContainerContractData composite => await BuildCompositeContainer(composite, ct),
                ContentDataContainerContractData dataContainer => BuildDataContainer(dataContainer),
                _ => throw new ArgumentOutOfRangeException(nameof(container), container, null)
            };
        }

        private async Task<IContentContainer> BuildCompositeContainer(ContentCompositeContainerContractData composite, CancellationToken ct = default)
        {
            // local data
            if (composite.MetaData?.CanContainClientLocalData ?? false)
            {
                // The local-data flag is checked before the container type, so a composite marked
                // this way never reaches the switch below. A missing MetaData counts as false.
                return await BuildCompositeContainerWithLocalData(composite, ct);
            }
            
            // Every branch resolves the remote address to a client address and builds the children
            // first. Page and the swim lane and grid types take general metadata, while both
            // detail types take collection metadata; an unknown type throws.
            IContentContainer container = composite.CompositeContainerType switch
            {
                ContentCompositeContainerType.Page =>
                    new PageCompositeContentContainer(
                        RemoteToClientAddressResolver.Resolve(composite.Address), await BuildInnerContainers(composite, ct), ContentContainerFactory.ToMetaData(composite.MetaData)),
                ContentCompositeContainerType.SwimLane =>
                    new SwimLaneContainer(
                        RemoteToClientAddressResolver.Resolve(composite.Address), await BuildInnerContainers(composite, ct),
                        composite.Preload, composite.CanLoadMore, ContentContainerFactory.ToMetaData(composite.MetaData)),
                ContentCompositeContainerType.Grid =>
                    new GridContainer(
                        RemoteToClientAddressResolver.Resolve(composite.Address), await BuildInnerContainers(composite, ct),
                        composite.Preload, composite.CanLoadMore, ContentContainerFactory.ToMetaData(composite.MetaData)),
                ContentCompositeContainerType.SwimLaneDetail =>
                    ContentContainerFactory.CreateSwimLaneLaneDetail(
                        RemoteToClientAddressResolver.Resolve(composite.Address), await BuildInnerContainers(composite, ct),
                        ContentContainerFactory.ToCollectionMetaData(composite.MetaData), composite.CanLoadMore),
                ContentCompositeContainerType.CollectionDetail =>
                    ContentContainerFactory.CreateCollectionDetail(
                        RemoteToClientAddressResolver.Resolve(composite.Address), await BuildInnerContainers(composite, ct),
                        ContentContainerFactory.ToCollectionMetaData(composite.MetaData), composite.CanLoadMore),
                _ => throw new ArgumentOutOfRangeException(nameof(composite.CompositeContainerType), composite.CompositeContainerType,
                    $"The composite container type {composite.CompositeContainerType} is not supported!"),
            };

            return container;
        }

        private static IContentContainer BuildDataContainer(ContentDataContainerContractData dataContainer)
        {
            // Picks the first builder in array order that accepts the entity type. If none does,
            // the exception message names both the entity type and the data-container type.
            var builder = Builders.FirstOrDefault(b => b.CanBuild(dataContainer.EntityType));
            if (builder != null)
            {
                return builder.Build(dataContainer);
            }

            throw new ArgumentOutOfRangeException(nameof(dataContainer.EntityType), dataContainer.EntityType,
                $"The entity type is not supported for content container! [Entity: {dataContainer.EntityType}, " +
                $"ContainerType: {dataContainer.DataContainerType}]");
        }
        
        private async Task<IContentContainer> BuildCompositeContainerWithLocalData(ContentCompositeContainerContractData composite, CancellationToken ct = default)
        {
            // The only local-data case is a CollectionDetail whose collection slug equals the
            // downloaded-routes slug. Every other combination throws, even a CollectionDetail with
            // a different slug.
            IContentContainer container = composite.CompositeContainerType switch
            {
                ContentCompositeContainerType.CollectionDetail =>
                    composite.MetaData?.CollectionMetaData?.Slug?.Equals("custom-local-downloaded-routes-slug") == true
                        ? await BuildDetailLocalDownloadedCollectionContainer(composite, ct)
                        : throw new ArgumentOutOfRangeException(nameof(composite.CompositeContainerType), composite.CompositeContainerType,
                            $"The composite container type {composite.CompositeContainerType} is not supported!"),
                _ => throw new ArgumentOutOfRangeException(nameof(composite.CompositeContainerType), composite.CompositeContainerType,
                    $"The composite container type {composite.CompositeContainerType} is not supported!"),
            };

            return container;
        }
        
        private async Task<IContentContainer> BuildDetailLocalDownloadedCollectionContainer(ContentCompositeContainerContractData composite, CancellationToken ct = default)
        {
            var inner = await BuildInnerDetailLocalDownloadedCollectionContainers(composite, ct);
            var metaData = composite.MetaData == null ? null : ContentContainerFactory.ToCollectionMetaData(composite.MetaData);
            // The server count is replaced by the number of locally downloaded items. For example,
            // three downloaded routes give TotalCount 3, whatever the server reported.
            metaData.TotalCount = inner.Count;
            
            return ContentContainerFactory.CreateCollectionDetail(
                RemoteToClientAddressResolver.Resolve(composite.Address), inner, metaData, composite.CanLoadMore);
        }
        
        private async Task<List<IContentContainer>> BuildInnerDetailLocalDownloadedCollectionContainers(ContentCompositeContainerContractData composite, CancellationToken ct = default)
        {
            var address = RemoteToClientAddressResolver.Resolve(composite.Address);
            // Children come from the route manager's downloaded items for the resolved address,
            // not from composite.Containers.
            var items = await this.routeManager.GetDownloadedCollectionItemsAsync(address, ct);
            
            // Every tile reuses the collection's resolved address together with its own route.
            return items.Select(route => new RouteTileContainer(address, route)).ToList<IContentContainer>();
        }

        private async Task<List<IContentContainer>> BuildInnerContainers(ContentCompositeContainerContractData composite, CancellationToken ct = default)
        {
            // When Containers is null the result is null, not an empty list, and that null is
            // passed on to the container constructors. Children are built concurrently and keep
            // their original order.
            return composite.Containers != null
                ? (await Task.WhenAll(composite.Containers.Select(c => BuildContainer(c, ct)))).ToList()
                : null;
        }
        
        private static bool IsAddressNotSupported(BffApiErrorException ex)
        {
            // An exception without an Error object never counts as an unsupported address.
            return ex.Error?.Code == "ContentAddressNotSupported";
        }

        private static void HandleOnFetchExceptions(IAddressable address, Exception ex)
        {
            // Cancellation, auth-grant, HTTP, timeout and BFF API errors are treated as expected
            // and not logged here; callers rethrow them all the same.
            if (ex is TaskCanceledException or OperationCanceledException or OAuth2InvalidGrantException or HttpRequestException
                or TimeoutException or BffApiErrorException)
            {
                return;
            }
         
            Log.Error(ex, "BFF Content provider - Content fetch failed! [Addr: {Address}, Err: {Error}, InnerError: {InnerError}]", 
                address, ex.Message, ex.InnerException?.Message);
        }

        void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
        {
            // A message without an address is ignored, so nothing is invalidated.
            if (message?.Address == null) return;

            // The probe key uses forceLoad false. Entries are matched only through
            // AddressesSameContentAs, and the invalidation is started with AsyncCall, not awaited.
            var updatedContent = new ContentAddressCacheKey(address: message.Address, forceLoad: false);
            this.contentOutputCache?.InvalidateWhereAsync(key => key.AddressesSameContentAs(updatedContent), CancellationToken.None).AsyncCall();
        }

        void IHandle<SelectedLanguageChangedMessage>.Handle(SelectedLanguageChangedMessage message)
        {
            // Any language change drops every cached entry; the next requests fetch fresh content
            // from the API.
            this.contentOutputCache?.InvalidateAllAsync().AsyncCall();
        }
    }
}
