/*
 * Gives the app its event data: search, event and invitation details, start lists, registration
 * and invitation rejection. Most reads go through six per-purpose caches, each filled by its own
 * item provider from the events client or the HTTP request manager. The caches are built once in
 * the constructor and none is persisted. Registering or unregistering writes the server's new
 * detail straight into the detail cache. When the detail cache's provider reports changed data,
 * the manager publishes the new detail and then invalidates any cached event-group lists that
 * hold, or should now hold, that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Cache;
using Sydenor.Backend.Event.Invitation.Cache;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Messages;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Event.Search;
using Sydenor.Backend.Search;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using AppConfig = Sydenor.Backend.Settings.AppConfig;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Event
{
    /// <summary>
    /// Holds each cache for the manager's lifetime, so cached values are shared by all callers of
    /// this instance.
    /// </summary>
    public class EventManager : EventAggregatorSubscriber, IEventManager
    {
        /// <summary>
        /// Guards refreshGroupCachesGuids, which the change handler and every concurrent refresh
        /// read and write.
        /// </summary>
        private readonly object refreshGroupCachesLock = new object();
        /// <summary>
        /// Maps an event id to the token of the latest refresh requested for it; an older refresh
        /// that finds a newer token skips its work.
        /// </summary>
        private readonly Dictionary<string, Guid> refreshGroupCachesGuids = new Dictionary<string, Guid>();

        private const string EventsCacheName = "events_cache";
        private const string EventDetailCacheName = "event_detail_cache";
        private const string TimeSeriesCacheName = "event_time_series_cache";
        private const string EventStartListsCacheName = "event_start_lists_cache";
        private const string EventInvitationsCacheName = "event_invitations_cache";
        private const string EventInvitationDetailCacheName = "event_invitation_detail_cache";
        /// <summary>
        /// Default validity for every cache below: 10 seconds when the development setting forces
        /// API refreshes, otherwise 1 minute.
        /// </summary>
        private static readonly TimeSpan EventsCacheSetupValidityTime = AppConfig.Development.AlwaysRefreshFromApi ? TimeSpan.FromSeconds(10) : TimeSpan.FromMinutes(1);

        private readonly ISydenorCache<SydenorCacheEnumKey<GetEventsContentType>, List<EventContractData>> eventsCache;
        private readonly ISydenorCache<EventDetailContractData> eventDetailCache;
        private readonly ISydenorCache<Dictionary<SydenorAttribute, List<double>>> timeSeriesCache;
        private readonly ISydenorCache<List<EventRiderData>> startListsCache;
        private readonly ISydenorCache<List<EventInvitationContractData>> eventInvitationsCache;
        private readonly ISydenorCache<EventInvitationDetailContractData> eventInvitationDetailCache;
        /// <summary>
        /// Single-slot semaphore, so only one group-cache refresh runs at a time.
        /// </summary>
        private readonly SemaphoreSlim refreshGroupCachesSemaphore;
        private readonly IBffEventsClient eventsClient;

        public EventManager(IUserProfileManager userProfileManager, 
            IBffEventsClient eventsClient,
            IHttpRequestManager requestManager,
            ICurrentDateTimeProvider currentDateTimeProvider, 
            ISydenorCacheBuilderFactory cacheBuilderFactory)
            : base(null, true)
        {
            // Both dependencies are needed right away: the user profile for the cache key and the
            // request manager for the time-series provider.
            if (userProfileManager == null)
            {
                throw new ArgumentNullException(nameof(userProfileManager));
            }
            if (requestManager == null)
            {
                throw new ArgumentNullException(nameof(requestManager));
            }
            this.eventsClient = eventsClient ?? throw new ArgumentNullException(nameof(eventsClient));

            // The user's uid scopes the events, event detail, invitation list and invitation
            // detail caches; the time-series and start-list caches are built without it.
            var userKey = userProfileManager.GetUser().FirebaseUid;

            // A composite cache keyed by list type, holding one event list per
            // GetEventsContentType value; RefreshUpdatedEventGroupCaches walks these keys.
            eventsCache = cacheBuilderFactory.GetCompositeCacheBuilder<SydenorCacheEnumKey<GetEventsContentType>, List<EventContractData>>(EventsCacheName, (setup) => new EventsCacheItemProvider(this.eventsClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(userKey)
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .BuildComposite();

            eventDetailCache = cacheBuilderFactory.GetStringCacheBuilder<EventDetailContractData>(EventDetailCacheName, (setup) =>
                {
                    var itemProvider = new EventDetailCacheItemProvider(this.eventsClient, currentDateTimeProvider, setup);
                
                    // Runs whenever this provider reports new detail data. The refresh message is
                    // published first, then the group-cache refresh is started without being
                    // awaited, so the callback doesn't wait on it.
                    itemProvider.OnCacheChanged += (data) =>
                    {
                        var detail = new EventDetail(data);
                        messenger?.PublishOnBackgroundThread(new EventDetailRefreshedMessage(detail));
                        RefreshUpdatedEventGroupCaches(new EventDetail(data)).AsyncCall();
                    };

                    return itemProvider;
                })
                .WithFirebaseUid(userKey)
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();

            // Keyed by the time-series URL taken from a group ride's virtual leader data, so rides
            // that share a URL share one entry.
            timeSeriesCache = cacheBuilderFactory.GetStringCacheBuilder<Dictionary<SydenorAttribute, List<double>>>(TimeSeriesCacheName, (setup) => new TimeSeriesCacheItemProvider(requestManager, currentDateTimeProvider, setup))
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();

            startListsCache = cacheBuilderFactory.GetStringCacheBuilder<List<EventRiderData>>(EventStartListsCacheName, (setup) => new StartListCacheItemProvider(this.eventsClient, currentDateTimeProvider, setup))
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();
            
            eventInvitationsCache = cacheBuilderFactory.GetStringCacheBuilder<List<EventInvitationContractData>>(EventInvitationsCacheName, (setup) => new EventInvitationsCacheItemProvider(this.eventsClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(userKey)
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();
            
            eventInvitationDetailCache = cacheBuilderFactory.GetStringCacheBuilder<EventInvitationDetailContractData>(EventInvitationDetailCacheName, (setup) => new EventInvitationDetailCacheItemProvider(this.eventsClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(userKey)
                .WithDefaultItemTimeValidity(EventsCacheSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutPersisting()
                .Build();
            
            // Count of 1 with a maximum of 1, so it acts as an async lock.
            refreshGroupCachesSemaphore = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Queries the server directly, with no cache. Date bounds are sent as UTC, and the
        /// CreatedBy values are joined into one comma-separated string; null CreatedBy sends null.
        /// </summary>
        public async Task<SearchResult> SearchAsync(SearchQuery query, CancellationToken ct = default)
        {
            var data = await eventsClient.SearchEventsAsync(query.SearchTerm,
                query.FromDateTime?.ToUniversalTime(),
                query.ToDateTime?.ToUniversalTime(),
                query.RaceOnly,
                query.GroupRideOnly,
                query.ExcludeNonOfficial,
                query.ExcludeNonJoined,
                query.SmartTrainersOnly,
                query.NonDraftingOnly,
                query.CreatedBy != null ? string.Join(",", query.CreatedBy) : null,
                query.IncludeFriendsEvents,
                query.IncludeMyEvents,
                query.Offset,
                query.Limit,
                query.Sort, query.Order,
                ct).ConfigureAwait(false);
            
            // A null response leaves items and totalCount null.
            var items = data?.Items;
            var totalCount = data?.TotalCount;
            
            // A null or empty item list becomes an empty list, so callers never get null items;
            // the total count can still be null.
            return new SearchResult(items.IsNullOrEmpty() ? new List<IContentData>() : items?.Select(i => i.ToContentData()).ToList(), totalCount, data?.ResultsHeaderTitle, null);
        }
        
        /// <summary>
        /// With force set, the cache fetches a new value even if its entry is still valid; either
        /// way, group-ride details then get their time series.
        /// </summary>
        public async Task<EventDetail> GetEventDetailAsync(string id, bool force = false, CancellationToken ct = default)
        {
            var data = force
                ? await eventDetailCache.GetForceRefreshAsync(id, ct)
                : await eventDetailCache.GetAsync(id, ct);

            return await CreateEventDetail(data, ct);
        }

        /// <summary>
        /// Goes straight to the client with force and skips the detail cache, so the result isn't
        /// stored.
        /// </summary>
        public async Task<EventDetail> GetFreshEventDetailAsync(string id, CancellationToken ct = default)
        {
            var data = await eventsClient.GetEventAsync(id, force: true, ct).ConfigureAwait(false);
            return await CreateEventDetail(data, ct);
        }

        public async Task<IReadOnlyList<EventRider>> GetStartListAsync(string eventId, CancellationToken ct = default)
        {
            // Maps each cached rider record to an EventRider in a new list.
            return (await startListsCache.GetAsync(eventId, ct)).Select(r => new EventRider(r)).ToList();
        }

        /// <summary>
        /// The request is made first; cancellation is checked only after the server reply, so a
        /// cancelled call stops before any cache is changed.
        /// </summary>
        public async Task<EventDetail> RegisterAsync(string eventId, string passphrase = null, string invitationId = null, CancellationToken ct = default)
        {
            var newDetail = await eventsClient.RegisterToEventAsync(eventId, passphrase, ct).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            await eventDetailCache.AddOrUpdateAsync(eventId, newDetail, ct); // Overwrite cache with the return value from register method
            // Registration changes who is riding, so the cached start list for this event is
            // dropped and rebuilt on its next read.
            await startListsCache.InvalidateAsync(eventId, ct);
            messenger?.PublishOnBackgroundThread(new EventDetailRefreshedMessage(new EventDetail(newDetail)));

            return await CreateEventDetail(newDetail, ct);
        }

        /// <summary>
        /// Mirrors RegisterAsync: server call, cancellation check, overwrite the detail cache, drop
        /// the start list, publish the new detail.
        /// </summary>
        public async Task<EventDetail> UnregisterAsync(string eventId, CancellationToken ct = default)
        {
            var newDetail = await eventsClient.UnregisterFromEventAsync(eventId, ct).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            await eventDetailCache.AddOrUpdateAsync(eventId, newDetail, ct); // Overwrite cache with the return value from unregister method
            await startListsCache.InvalidateAsync(eventId, ct);
            messenger.PublishOnBackgroundThread(new EventDetailRefreshedMessage(new EventDetail(newDetail)));

            return await CreateEventDetail(newDetail, ct);
        }

        /// <summary>
        /// Same force rule as GetEventDetailAsync, with no extra data loaded.
        /// </summary>
        public async Task<EventInvitationDetail> GetEventInvitationDetailAsync(string id, bool force = false, CancellationToken ct = default)
        {
            var data = force
                ? await eventInvitationDetailCache.GetForceRefreshAsync(id, ct)
                : await eventInvitationDetailCache.GetAsync(id, ct);
            return new EventInvitationDetail(data);
        }

        /// <summary>
        /// Invitation list entries are invalidated as a whole and only this invitation's detail
        /// entry is invalidated, so both are reloaded on their next read. The server's success flag
        /// is returned in either case.
        /// </summary>
        public async Task<bool> RejectInvitationAsync(string invitationId, CancellationToken ct = default)
        {
            var isSuccessfullyRejected = await eventsClient.RejectEventInvitationAsync(invitationId, ct).ConfigureAwait(false);
            await eventInvitationsCache.InvalidateAllAsync(ct);
            await eventInvitationDetailCache.InvalidateAsync(invitationId, ct);
            return isSuccessfullyRejected;
        }
        
        /// <summary>
        /// Builds the type that matches the data. Group rides become EventGroupRideDetail, with
        /// time series loaded only when the virtual leader data has a URL (null otherwise). Any
        /// other data becomes EventRaceDetail.
        /// </summary>
        private async Task<EventDetail> CreateEventDetail(EventDetailContractData data, CancellationToken ct = default)
        {
            if (data is EventGroupRideDetailContractData groupRideData)
            {
                Dictionary<SydenorAttribute, List<double>> timeSeries = null;
                if (groupRideData.VirtualLeaderData?.TimeSeriesUrl != null)
                {
                    timeSeries = await timeSeriesCache.GetAsync(groupRideData.VirtualLeaderData.TimeSeriesUrl, ct);
                }
                
                return new EventGroupRideDetail(groupRideData, timeSeries);
            }
            
            return new EventRaceDetail(data);
        }
        
        /// <summary>
        /// Invalidates event-list caches affected by a changed event. Calls for the same id are
        /// coalesced: each call stores a new token under the id, and after it gets the semaphore it
        /// returns early if a later call has replaced that token. The finally block releases the
        /// semaphore on that early return too.
        /// </summary>
        private async Task RefreshUpdatedEventGroupCaches(EventDetail data)
        {
            var myGuid = Guid.NewGuid();

            lock (refreshGroupCachesLock)
            {
                refreshGroupCachesGuids[data.Id] = myGuid;
            }

            try
            {
                await refreshGroupCachesSemaphore.WaitAsync();

                lock (refreshGroupCachesLock)
                {
                    if (refreshGroupCachesGuids.TryGetValue(data.Id, out var resultGuid) && resultGuid != myGuid)
                    {
                        return;
                    }
                }

                // Checks every list type. Get reads only what is cached; a null result means that
                // list isn't cached and is skipped.
                foreach (GetEventsContentType enumKey in Enum.GetValues(typeof(GetEventsContentType)))
                {
                    var key = new SydenorCacheEnumKey<GetEventsContentType>(enumKey);
                    var cachedIds = eventsCache.Get(key)?
                        .Select(e => e.Id)
                        .ToList();
                    if (cachedIds != null)
                    {
                        // && binds tighter than ||, so the id is added to every Upcoming list
                        // whatever the status, and to Active lists only for active events.
                        if (data.Status == Model.EventStatus.Active && enumKey == GetEventsContentType.Active || enumKey == GetEventsContentType.Upcoming)
                        {
                            // When active group ride is undetected by any of backend calls, then we have to search it in all caches
                            cachedIds.Add(data.Id);
                        }

                        // After the add above this always holds for a cached Upcoming list, and
                        // for a cached Active list when the event is active. Other lists match
                        // only if they already held the event.
                        if (!cachedIds.IsNullOrEmpty() && cachedIds.Contains(data.Id))
                        {
                            // Event group is cached, we need to refresh it
                            await eventsCache.InvalidateAsync(key);
                            
                            // Tells subscribers which list type was dropped so they can reload it.
                            messenger.PublishOnBackgroundThread(new EventGroupRefreshedMessage(enumKey));
                        }
                    }
                }
            }
            finally
            {
                refreshGroupCachesSemaphore.Release();
            }
        }
    }
}
