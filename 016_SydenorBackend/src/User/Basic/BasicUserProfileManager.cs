/*
 * Keeps the signed-in user's profile, training zones and training score behind three in-memory
 * caches, each filled by a provider that calls the user client. Profile and zone cache changes go
 * through the two handlers into one-slot queues, which the synchronous getters peek, so those
 * getters return null until a change has arrived. Profile edits are collected through an updater,
 * sent through the profile cache, and announced on the UI thread. InitAsync wipes all state and
 * then retries loading the profile and zones. Public profiles from searches and uid lookups are
 * kept in a dictionary by uid.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.Utils.DateTimeHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.User.Basic
{
    [UsedImplicitly]
    public class BasicUserProfileManager : EventAggregatorSubscriber, IUserProfileManager, IDataEditable<IUserProfileUpdater>
    {
        /// <summary>
        /// Names passed to the builder factory, one per cache.
        /// </summary>
        private const string ProfileCacheName = "userProfileCache";
        private const string ZoneCacheName = "userZoneCache";
        private const string TrainingScoreCacheName = "trainingScoreCache";

        /// <summary>
        /// Keys used inside each cache; every read, write and refresh in this class uses only the
        /// one key of its cache.
        /// </summary>
        private const string UserDetailCacheId = "MainUserDetail";
        private const string ZoneCacheId = "ZoneCacheId";
        private const string TrainingScoreCacheId = "TrainingScoreCacheId";

        /// <summary>
        /// Holds the latest profile from OnCacheChanged. Each handler call trims it back to one
        /// item, so TryPeek in GetUser sees the newest profile.
        /// </summary>
        private readonly ConcurrentQueue<IUserProfile> userProfileQueue = new ConcurrentQueue<IUserProfile>();
        /// <summary>
        /// Latest zones from the zone handler, trimmed the same way and read by GetUserZones.
        /// </summary>
        private readonly ConcurrentQueue<IUserZonesContainer> userZonesContainerQueue = new ConcurrentQueue<IUserZonesContainer>();
        /// <summary>
        /// Filled by both SearchUser overloads and GetByUidAsync, read by GetByUid and
        /// GetByUidAsync, and emptied by ClearInternalCacheAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPublicUserProfile> publicUserProfileByUid = new ConcurrentDictionary<string, IPublicUserProfile>();

        private readonly IBffUserClient userClient;
        private readonly ISydenorCache<UserDetailContractData> userCache;
        private readonly ISydenorCache<AllUserZonesContractData> zoneCache;
        private readonly ISydenorCache<TrainingScoreContractData> trainingScoreCache;

        /// <summary>
        /// Builds the three caches with persisting turned off. The profile and zone providers have
        /// their change events wired to the handlers below. The training score provider has no
        /// handler, so its changes reach no queue.
        /// </summary>
        public BasicUserProfileManager(IBffUserClient userClient, ICurrentDateTimeProvider currentDateTimeProvider, ISydenorCacheBuilderFactory cacheBuilderFactory) : base(null, true)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
            userCache = (cacheBuilderFactory ?? throw new ArgumentNullException(nameof(cacheBuilderFactory)))
                .GetStringCacheBuilder<UserDetailContractData>(ProfileCacheName, setup =>
                {
                    var userProfileCacheDataProvider = new UserProfileCacheDataProvider(userClient, currentDateTimeProvider, setup);
                    userProfileCacheDataProvider.OnCacheChanged += OnCacheChanged;
                    return userProfileCacheDataProvider;
                })
                .WithoutPersisting()
                .Build();
            zoneCache = cacheBuilderFactory
                .GetStringCacheBuilder<AllUserZonesContractData>(ZoneCacheName, setup =>
                {
                    var userZoneCacheDataProvider = new UserZoneCacheDataProvider(userClient, currentDateTimeProvider, setup);
                    userZoneCacheDataProvider.OnCacheChanged += OnCacheChanged;
                    return userZoneCacheDataProvider;
                })
                .WithoutPersisting()
                .Build();
            trainingScoreCache = cacheBuilderFactory.GetStringCacheBuilder<TrainingScoreContractData>(TrainingScoreCacheName, setup =>
            {
                return new TrainingScoreCacheDataProvider(userClient, currentDateTimeProvider, setup);
            })
               .WithoutPersisting()
               .Build();
        }

        /// <summary>
        /// An empty queue becomes Count 1, so the first profile only fills the slot. On each later
        /// change the count reaches 2: a forced zone refresh is started without being awaited, and
        /// the older profile is dequeued, leaving only the new one.
        /// </summary>
        private void OnCacheChanged(UserDetailContractData userDetail)
        {
            var userProfile = userDetail.ToUserProfile();

            userProfileQueue.Enqueue(userProfile);
            if (userProfileQueue.Count > 1)
            {
                zoneCache.GetForceRefreshAsync(ZoneCacheId).AsyncCall();
                userProfileQueue.TryDequeue(out _);
            }
        }

        /// <summary>
        /// Same one-slot trimming as the profile handler, but it starts no refresh.
        /// </summary>
        private void OnCacheChanged(AllUserZonesContractData userZones)
        {
            userZonesContainerQueue.Enqueue(userZones.Convert());

            if (userZonesContainerQueue.Count > 1)
            {
                userZonesContainerQueue.TryDequeue(out _);
            }
        }

        /// <summary>
        /// The builder starts from the cached profile, read synchronously. A null result from Build
        /// skips the update. UpdateUser is started without being awaited, so Save returns before
        /// the server answers, and failures show up only in the log.
        /// </summary>
        public void Save(Action<IUserProfileUpdater> dataActions)
        {
            var builder = new UserProfileUpdateContractBuilder(userCache.Get(UserDetailCacheId));

            dataActions(builder);

            var newUserDetailContractData = builder.Build();
            if (newUserDetailContractData != null)
            {
                UpdateUser(newUserDetailContractData).AsyncCall();
            }
        }

        /// <summary>
        /// Build runs even when the function returns false. The update is sent only when the
        /// function returned true and Build produced data.
        /// </summary>
        public void SaveIf(Func<IUserProfileUpdater, bool> dataActionsFunc)
        {
            var builder = new UserProfileUpdateContractBuilder(userCache.Get(UserDetailCacheId));

            var shouldSave = dataActionsFunc(builder);
            var newUserDetailContractData = builder.Build();

            if (shouldSave && newUserDetailContractData != null)
            {
                UpdateUser(newUserDetailContractData).AsyncCall();
            }
        }

        /// <summary>
        /// AddOrUpdateAsync stores the server's reply to UpdateUserAsync under the profile key.
        /// That stored value is then published as a UserDataChangedMessage. Any exception from the
        /// update or the publish is logged as a warning and swallowed.
        /// </summary>
        private async Task UpdateUser(UserDetailUpdateContractData dataToUpdate)
        {
            try
            {
                var newUserDetail = await userCache.AddOrUpdateAsync(UserDetailCacheId, data => userClient.UpdateUserAsync(dataToUpdate));
                await messenger.PublishOnUIThreadAsync(new UserDataChangedMessage(newUserDetail.ToUserProfile()));
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to update user profile");
            }
        }

        /// <summary>
        /// With force set, GetForceRefreshAsync skips any cached value; otherwise GetAsync may
        /// serve the cached profile.
        /// </summary>
        public async Task<IUserProfile> GetUserAsync(bool force = false, CancellationToken ct = default)
        {
            UserDetailContractData userDetail;
            if (force)
            {
                userDetail = await userCache.GetForceRefreshAsync(UserDetailCacheId, ct).ConfigureAwait(false);
            }
            else
            {
                userDetail = await userCache.GetAsync(UserDetailCacheId, ct).ConfigureAwait(false);
            }
            return userDetail.ToUserProfile();
        }

        /// <summary>
        /// Reads the queue, not the cache. It returns null before the first change event and after
        /// ClearInternalCacheAsync.
        /// </summary>
        public IUserProfile GetUser()
        {
            if (!userProfileQueue.TryPeek(out var user))
            {
                return null;
            }

            return user;
        }

        /// <summary>
        /// Each result is also stored by uid, so a later result for the same uid replaces an
        /// earlier one. A BffApiException gives an empty list; other exceptions reach the caller.
        /// </summary>
        public async Task<List<IPublicUserProfile>> SearchUser(string userName, int limit = 20, int offset = 0, CancellationToken ct = default)
        {
            try
            {
                var result = (await userClient.SearchUsersAsync(username: userName, limit: limit, offset: offset, ct: ct)).Select(x => x.ToUserPublicProfile()).ToList();
                foreach (var profile in result)
                {
                    publicUserProfileByUid[profile.FirebaseUid] = profile;
                }

                return result;
            }
            catch (BffApiException)
            {
                return new List<IPublicUserProfile>();
            }
        }

        /// <summary>
        /// The ids are joined into one comma-separated value; for example, ["a","b"] becomes "a,b".
        /// The limit and offset still apply, so more ids than the limit return at most limit
        /// profiles.
        /// </summary>
        public async Task<List<IPublicUserProfile>> SearchUser(List<string> userIds, int limit = 20, int offset = 0, CancellationToken ct = default)
        {
            try
            {
                var usersFbId = string.Join(",", userIds);
                var result = (await userClient.SearchUsersAsync(firebaseUids: usersFbId, limit: limit, offset: offset, ct: ct)).Select(x => x.ToUserPublicProfile()).ToList();
                foreach (var profile in result)
                {
                    publicUserProfileByUid[profile.FirebaseUid] = profile;
                }

                return result;
            }
            catch (BffApiException)
            {
                return new List<IPublicUserProfile>();
            }
        }

        /// <summary>
        /// Makes no network call. It returns null for a uid that no search or lookup has stored.
        /// </summary>
        public IPublicUserProfile GetByUid(string firebaseUid)
        {
            return publicUserProfileByUid.GetValueOrDefault(firebaseUid);
        }

        /// <summary>
        /// On a dictionary miss it fetches the user. The result is stored and returned only when
        /// its uid equals the requested one; a null reply or a different uid gives null. Client
        /// exceptions reach the caller.
        /// </summary>
        public async Task<IPublicUserProfile> GetByUidAsync(string firebaseUid)
        {
            if (publicUserProfileByUid.TryGetValue(firebaseUid, out var publicProfile))
            {
                return publicProfile;
            }

            var user = await userClient.GetUserByUidAsync(firebaseUid);
            var userProfile = user?.ToUserPublicProfile();
            if (userProfile?.FirebaseUid == firebaseUid)
            {
                publicUserProfileByUid[firebaseUid] = userProfile;

                return userProfile;
            }
            return null;
        }

        /// <summary>
        /// After clearing, the cleared message is started on the UI thread without being awaited.
        /// </summary>
        public async Task ClearCachedDataAsync()
        {
            await ClearInternalCacheAsync();
            messenger.BeginPublishOnUIThread(new UserManagerDataClearedMessage());
        }

        /// <summary>
        /// Empties the three caches first, then the two queues and the uid dictionary, so the
        /// synchronous getters return null afterwards.
        /// </summary>
        private async Task ClearInternalCacheAsync()
        {
            await userCache.DeleteAllAsync();
            await zoneCache.DeleteAllAsync();
            await trainingScoreCache.DeleteAllAsync();
            userZonesContainerQueue.Clear();
            userProfileQueue.Clear();
            publicUserProfileByUid.Clear();
        }

        /// <summary>
        /// A null reply or null estimate gives 0. Math.Round with zero digits rounds halves to
        /// even: 212.5 becomes 212 and 213.5 becomes 214.
        /// </summary>
        public async Task<int> GetEstimatedUserFtpAsync(CancellationToken ct = default)
        {
            var userFtpData = await userClient.GetUserEstimatedFtpAsync(ct).ConfigureAwait(false);

            return (int)Math.Round(userFtpData?.EstimatedFtp ?? 0, 0);
        }

        /// <summary>
        /// Not cached; each call goes to the client.
        /// </summary>
        public Task<UserProgressContractData> GetCurrentProgressAsync(CancellationToken ct = default)
        {
            return userClient.GetUserProgressAsync(ct);
        }

        /// <summary>
        /// The forced GetUserAsync reloads the profile cache after the reset. A failure in either
        /// the reset or the reload is logged as an error and not rethrown.
        /// </summary>
        public async Task ResetUserFtpAsync(CancellationToken ct = default)
        {
            try
            {
                await userClient.ResetUserFtpAsync(ct).ConfigureAwait(false);
                await GetUserAsync(true, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to reset user FTP");
            }
        }

        /// <summary>
        /// Reads through the zone cache, unlike GetUserZones, which only peeks the queue.
        /// </summary>
        public async Task<IUserZonesContainer> GetUserZonesAsync(CancellationToken ct = default)
        {
            return (await zoneCache.GetAsync(ZoneCacheId, ct).ConfigureAwait(false)).Convert();
        }

        /// <summary>
        /// Returns the newest zones delivered to the zone handler, or null if none has arrived
        /// since the last clear.
        /// </summary>
        public IUserZonesContainer GetUserZones()
        {
            if (!userZonesContainerQueue.TryPeek(out var zones))
            {
                return null;
            }

            return zones;
        }

        public async Task<TrainingScoreData> GetUserTrainingScoreAsync(CancellationToken ct = default)
        {
            return TrainingScoreData.FromContractData(await trainingScoreCache.GetAsync(TrainingScoreCacheId, ct).ConfigureAwait(false));
        }

        /// <summary>
        /// Works on the training score cache only; profile and zone caches are untouched.
        /// </summary>
        public Task InvalidateTrainingScoreCacheAsync(CancellationToken ct = default)
        {
            return trainingScoreCache.InvalidateAllAsync(ct);
        }

        /// <summary>
        /// Clears everything once, before any attempt. The delay before a retry is 2 ×
        /// attemptNumber seconds. With attempts = 3, attempt 0 runs at once, attempt 1 after 2 s
        /// and attempt 2 after 4 s. A failure on the last attempt throws with the cause as inner
        /// exception.
        /// </summary>
        public async Task<IUserProfile> InitAsync(int attempts = 1)
        {
            await ClearInternalCacheAsync();

            var attemptNumber = 0;
            while (attemptNumber < attempts)
            {
                try
                {
                    if (attemptNumber > 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(2 * attemptNumber));
                    }

                    var user = await GetUserAsync();
                    await GetUserZonesAsync();
                    // A failure to set the language is only logged, so it never fails the attempt
                    // or triggers a retry.
                    try
                    {
                        I18n.Instance.SetLang(user.LanguageCode);
                    }
                    catch (Exception e)
                    {
                        Log.Warn(e, "Failed to set app language to user preferred language");
                    }
                    Log.Info("User profile initialized [FirebaseUid: {FirebaseUid}, Language: {Language}]", user.FirebaseUid, user.LanguageCode);
                    return user;
                }
                catch (Exception e)
                {
                    // True while later attempts remain; for example, with attempts = 3 this holds
                    // for attempt numbers 0 and 1.
                    if (attempts - 1 > attemptNumber)
                    {
                        Log.Warn(e, "Attempt [Attempt: {AttemptNumber}] failed to initialize user profile. Retrying again", attemptNumber);
                    }
                    else
                    {
                        throw new UserProfileInitializationException("User profile initialization failed", e);
                    }
                }
                attemptNumber++;
            }
            // Reached only when attempts is below 1, because then the loop body never runs.
            throw new UserProfileInitializationException("User profile initialization failed - unknown reason");
        }

        /// <summary>
        /// Returns null both for a null reply and for any exception, never an empty list in those
        /// cases, so callers must check for null.
        /// </summary>
        public async Task<List<UserStatusData>> GetUsersStatusAsync(IEnumerable<string> firebaseUids, CancellationToken ct = default)
        {
            try
            {
                var usersStatus = await userClient.GetUsersStatusAsync(firebaseUids, ct);

                if (usersStatus == null)
                {
                    Log.Warn("Received null response when fetching users status");
                    return null;
                }

                return usersStatus.Select(userStatus => new UserStatusData(userStatus)).ToList();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get users status {Cause}", e.Message);

                return null;
            }
        }

        /// <summary>
        /// Static logger shared by every instance of this class.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }

    /// <summary>
    /// Supplies the training score cache. ResolveInternal ignores the key and fetches the current
    /// user's score.
    /// </summary>
    public class TrainingScoreCacheDataProvider : BaseBffDetailCacheItemProvider<TrainingScoreContractData>
    {
        private readonly IBffUserClient userClient;
        public TrainingScoreCacheDataProvider(IBffUserClient userClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
        }

        protected override Task<TrainingScoreContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            return userClient.GetUserTrainingScoreAsync(ct);
        }
    }

    /// <summary>
    /// Supplies the profile cache. ResolveInternal ignores the key and always fetches the current
    /// user.
    /// </summary>
    public class UserProfileCacheDataProvider : BaseBffDetailCacheItemProvider<UserDetailContractData>
    {
        private readonly IBffUserClient userClient;
        public UserProfileCacheDataProvider(IBffUserClient userClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
        }

        protected override Task<UserDetailContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            return userClient.GetUserAsync(ct);
        }
    }

    /// <summary>
    /// Supplies the zone cache. ResolveInternal ignores the key and fetches all zones of the
    /// current user.
    /// </summary>
    public class UserZoneCacheDataProvider : BaseBffDetailCacheItemProvider<AllUserZonesContractData>
    {
        private readonly IBffUserClient userClient;
        public UserZoneCacheDataProvider(IBffUserClient userClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
        }

        protected override Task<AllUserZonesContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            return userClient.GetUserZonesAsync(ct);
        }
    }
}
