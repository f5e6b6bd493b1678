/*
 * Gives the rest of the backend one entry point for avatar data. The user's avatar setup, the
 * preset catalogues, categories, category types and per-category parts are read through six caches
 * built in the constructor, each given an item provider built over the BFF avatar client.
 * Favourites and custom presets go straight to the client. Setup writes go to the server first and
 * then replace the cached entry. Favourite part ids sit in a lazily loaded in-memory set guarded
 * by a semaphore. Language, avatar gender and career level messages each invalidate their own
 * subset of the caches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Avatar.CacheItemProvider;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using AvatarPart = Sydenor.Backend.Avatar.Model.AvatarPart;

namespace Sydenor.Backend.Avatar
{
    public class AvatarInfoManager : EventAggregatorSubscriber, IAvatarInfoManager,
        IHandle<SelectedLanguageChangedMessage>,
        IHandle<AvatarGenderChangedMessage>,
        IHandle<CareerLevelChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Default lifetime shared by every cache built below, not only the setup cache.
        /// </summary>
        private static readonly TimeSpan AvatarUserSetupLifeTime = TimeSpan.FromHours(1);
        /// <summary>
        /// Chosen once when the type is initialised: with AlwaysRefreshFromApi set, cached items
        /// count as valid for one minute instead of one hour, so a config change needs a restart.
        /// </summary>
        private static readonly TimeSpan AvatarUserSetupValidityTime = AppConfig.Development.AlwaysRefreshFromApi ? TimeSpan.FromMinutes(1) : TimeSpan.FromHours(1);

        private const string GarageCategoriesCachesName = "avatar_parts_categories";
        private const string UserAvatarSetupCacheName = "user_avatar_setup";
        private const string AllAvatarPresetsCacheName = "all_presets";
        private const string UserAvatarPresetsCacheName = "user_presets";
        private const string UserCategoryPartsCacheName = "user_category_parts";
        private const string CategoriesCacheName = "categories";
        private const string CategoryTypesCacheName = "category_types";

        private readonly ISydenorCache<UserAvatarSetup> currentUserAvatarSetupCache;
        private readonly ISydenorCache<AllAvatarPresetsData> avatarPresetsCache;
        private readonly ISydenorCache<UserAvatarPresetsData> userPresetsCache;
        private readonly ISydenorCache<AvatarCategoryTypesData> avatarCategoryTypesCache;
        private readonly ISydenorCache<AvatarCategoriesData> avatarCategoriesCache;
        private readonly ISydenorCache<AvatarUserCategoryPartsData> avatarCategoryPartsCache;
        /// <summary>
        /// Key of the current user's entry in the setup cache; it is not null-checked, unlike the
        /// client and factory.
        /// </summary>
        private readonly string currentUserFirebaseUid;
        private readonly IBffAvatarClient bffAvatarClient;

        /// <summary>
        /// Admits one caller at a time, so concurrent first calls to GetUserFavouriteParts trigger
        /// a single server fetch.
        /// </summary>
        private readonly SemaphoreSlim favouritesSemaphore = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// Used as a concurrent set; the byte value is always 0. Null means "not loaded yet", which
        /// lets a later call retry a failed load.
        /// </summary>
        private ConcurrentDictionary<string, byte> favouritePartsSet;

        /// <summary>
        /// True only when both the avatar debug flag and debug-level logging are on.
        /// </summary>
        private static bool Debug => AppConfig.Debug.DebugAvatar && Log.IsDebugEnabled;

        public AvatarInfoManager(IBffAvatarClient bffAvatarClient, ICurrentDateTimeProvider currentDateTimeProvider, string firebaseUid, ISydenorCacheBuilderFactory cacheBuilderFactory)
            : base(null, true)
        {
            this.bffAvatarClient = bffAvatarClient ?? throw new ArgumentNullException(nameof(bffAvatarClient));
            currentUserFirebaseUid = firebaseUid;
            if (cacheBuilderFactory == null)
                throw new ArgumentNullException(nameof(cacheBuilderFactory));
            
            // The setup cache is keyed by Firebase uid, so it also serves other users' setups
            // through GetAnyUserAvatarSetup.
            currentUserAvatarSetupCache = cacheBuilderFactory
                .GetStringCacheBuilder<UserAvatarSetup>(UserAvatarSetupCacheName, (setup) => new UserAvatarSetupCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(currentUserFirebaseUid)
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithoutSizeLimitation()
                .WithoutCleanUpOnStart()
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents("garage")
                .Build();
            
            // The catalogue caches below hold one entry each under a fixed key, so the key is not
            // tied to any user.
            avatarPresetsCache = cacheBuilderFactory
                .GetStringCacheBuilder<AllAvatarPresetsData>(AllAvatarPresetsCacheName, (setup) => new AvatarPresetsCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithoutSizeLimitation()
                .WithCleanUpOnStart()
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents("garage")
                .Build();

            userPresetsCache = cacheBuilderFactory
                .GetStringCacheBuilder<UserAvatarPresetsData>(UserAvatarPresetsCacheName, (setup) => new UserAvatarPresetsCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithFirebaseUid(currentUserFirebaseUid)
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithoutSizeLimitation()
                .WithCleanUpOnStart()
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents("garage")
                .Build();

            avatarCategoryTypesCache = cacheBuilderFactory
                .GetStringCacheBuilder<AvatarCategoryTypesData>(CategoryTypesCacheName, (setup) => new AvatarCategoryTypesCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithoutSizeLimitation()
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents( "garage", GarageCategoriesCachesName)
                .Build();

            avatarCategoriesCache = cacheBuilderFactory
                .GetStringCacheBuilder<AvatarCategoriesData>(CategoriesCacheName, (setup) => new AvatarCategoryCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithoutSizeLimitation()
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithPersisting()
                .WithInvalidateDataOnStartUp()
                .WithPersistenceParents( "garage", GarageCategoriesCachesName)
                .Build();

            // Keyed by category id and configured without persisting, unlike the other five
            // caches.
            avatarCategoryPartsCache = cacheBuilderFactory
                .GetStringCacheBuilder<AvatarUserCategoryPartsData>(UserCategoryPartsCacheName, (setup) => new AvatarCategoryPartsCacheItemProvider(bffAvatarClient, currentDateTimeProvider, setup))
                .WithoutSizeLimitation()
                .WithDefaultLifeTime(AvatarUserSetupLifeTime)
                .WithDefaultItemTimeValidity(AvatarUserSetupValidityTime)
                .WithoutPersisting()
                .Build();
        }

        /// <summary>
        /// The sync and async getters read the same cached entry; on a miss or expiry the cache's
        /// item provider loads it.
        /// </summary>
        public async Task<UserAvatarSetup> GetCurrentUserAvatarSetupAsync(CancellationToken ct = default)
        {
            return await currentUserAvatarSetupCache.GetAsync(currentUserFirebaseUid, ct);
        }

        public UserAvatarSetup GetCurrentUserAvatarSetup()
        {
            return currentUserAvatarSetupCache.Get(currentUserFirebaseUid);
        }

        /// <summary>
        /// Any uid can be passed; results land in the same cache as the current user's setup.
        /// </summary>
        public async Task<UserAvatarSetup> GetAnyUserAvatarSetupAsync(string firebaseUid, CancellationToken ct = default)
        {
            return await currentUserAvatarSetupCache.GetAsync(firebaseUid, ct);
        }

        public UserAvatarSetup GetAnyUserAvatarSetup(string firebaseUid)
        {
            return currentUserAvatarSetupCache.Get(firebaseUid);
        }

        /// <summary>
        /// Returns the setup as the server echoed it back, not the argument, so server-side changes
        /// reach both the caller and the cache.
        /// </summary>
        public async Task<UserAvatarSetup> SetCurrentAvatarSetupAsync(UserAvatarSetup setup, CancellationToken ct = default)
        {
            try
            {
                var response = await bffAvatarClient.SaveUserAvatarSetup(setup.ToAvatarSetupRequestBody(), ct);
                var updatedModel = response.Data.ToUserAvatarSetup();
                // Cached only after a successful save, so a failed save never leaves an unsaved
                // setup in the cache.
                await currentUserAvatarSetupCache.AddOrUpdateAsync(currentUserFirebaseUid,
                    updatedModel,
                    ct);

                return updatedModel;
            }
            catch (Exception e)
            {
                // Any failure, including a null setup or a null response, ends here.
                Log.Warn(e, "Can not save user avatar setup, try to refresh model {Message}", e.Message);
                // Reloads the entry from the server so the cache matches whatever state the server
                // kept. If this refresh throws, its exception replaces the original one.
                await currentUserAvatarSetupCache.GetForceRefreshAsync(currentUserFirebaseUid, ct);
                // Rethrows the original save error, so callers must still handle it.
                throw;
            }
        }

        /// <summary>
        /// Fixed key; this cache holds the whole preset catalogue as one item.
        /// </summary>
        private async Task<AllAvatarPresetsData> GetAllAvatarPresetsAsync(CancellationToken ct = default)
        {
            return await avatarPresetsCache.GetAsync("all_user_avatar_presets", ct);
        }

        private async Task<UserAvatarPresetsData> GetUserAvatarPresetsAsync(CancellationToken ct = default)
        {
            return await userPresetsCache.GetAsync("user_avatar_presets", ct);
        }

        /// <summary>
        /// With onlyAvailableToUser, keeps the catalogue presets whose Id appears in the user's
        /// preset list, in catalogue order. For example, catalogue A, B, C with user list [C, A]
        /// gives A, C.
        /// </summary>
        public async Task<List<AvatarPresetData>> GetAvatarPresetsAsync(bool onlyAvailableToUser = false, CancellationToken ct = default)
        {
            var allPresets = await GetAllAvatarPresetsAsync(ct);
            // A cancelled token yields null rather than an exception once the catalogue fetch has
            // returned.
            if (ct.IsCancellationRequested)
                return null;
            
            if (onlyAvailableToUser)
            {
                var userPresets = await GetUserAvatarPresetsAsync(ct);
                return allPresets.Presets.Where(x => userPresets.Presets.Contains(x.Id)).ToList();
            }

            return allPresets.Presets;
        }

        /// <summary>
        /// Null is passed through when the cache returns no item.
        /// </summary>
        public async Task<IEnumerable<AvatarCategoryData>> GetAllAvatarCategoryAsync(CancellationToken ct = default)
        {
            var avatarCategories = await avatarCategoriesCache.GetAsync("all_avatar_categories", ct);
            return avatarCategories?.Categories;
        }
        
        public async Task<IEnumerable<AvatarCategoryTypeData>> GetAvatarCategoryTypesAsync(CancellationToken ct = default)
        {
            var data = await avatarCategoryTypesCache.GetAsync("all_avatar_category_types", ct);
            return data?.Types;
        }

        /// <summary>
        /// Deletes every entry of all six caches in sequence. A failure stops the remaining
        /// deletions and is only logged, so the caller is never told the clear was partial.
        /// </summary>
        public async Task ClearAsync()
        {
            try
            {
                if (Debug)
                    Log.Debug("Try to clear of all user avatar caches");
                
                await currentUserAvatarSetupCache.DeleteAllAsync();
                await avatarPresetsCache.DeleteAllAsync();
                await userPresetsCache.DeleteAllAsync();
                await avatarCategoryTypesCache.DeleteAllAsync();
                await avatarCategoriesCache.DeleteAllAsync();
                await avatarCategoryPartsCache.DeleteAllAsync();
                
                Log.Info("All user avatar caches were cleared");
            }
            catch (Exception e)
            {
                Log.Warn(e, "All user avatar caches can not be cleared, cause: {Message} ", e.Message);
            }
        }

        /// <summary>
        /// Each category id is its own cache entry; gender and career level messages drop them all.
        /// </summary>
        public async Task<AvatarUserCategoryPartsData> GetUserAvatarCategoryPartsAsync(string categoryId, CancellationToken ct = default)
        {
            return await avatarCategoryPartsCache.GetAsync(categoryId, ct);
        }

        /// <summary>
        /// Returns a snapshot copy of the favourite ids; on any failure the caller gets an empty
        /// list, never null or an exception.
        /// </summary>
        public async Task<List<string>> GetUserFavouriteParts(CancellationToken ct = default)
        {
            try
            {
                // WaitAsync can throw on cancellation before the semaphore is taken; the outer
                // catch handles that, so Release is never called without a matching wait.
                await favouritesSemaphore.WaitAsync(ct);

                try
                {
                    // Loads from the server only once per instance. Later calls, and Add/Remove,
                    // work on the local set.
                    if (favouritePartsSet == null)
                    {
                        var favouritesContractData = await bffAvatarClient.GetFavouritesAsync(ct);
                        // A null response or null parts array leaves the set null, so the next
                        // call asks the server again.
                        string[] partIds = favouritesContractData?.Data?.Parts;
                        if (partIds != null)
                        {
                            // Duplicate ids in the response collapse to one entry because TryAdd
                            // ignores existing keys.
                            favouritePartsSet = new ConcurrentDictionary<string, byte>();
                            foreach (var partId in partIds)
                            {
                                favouritePartsSet.TryAdd(partId, 0);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Can not get user favourite parts, cause: {Message}", e.Message);
                }
                finally
                {
                    favouritesSemaphore.Release();
                }

                // Read after the semaphore is released; the concurrent dictionary lets Add/Remove
                // run alongside this copy.
                return favouritePartsSet?.Keys.ToList() ?? new List<string>();
            }
            catch (Exception e)
            {
                // Mainly reached when cancellation hits WaitAsync.
                Log.Warn(e, "Can not get user favourite parts, cause: {Message}", e.Message);
            }

            return new List<string>();
        }

        /// <summary>
        /// Calls the server first and touches the local set only on success. Errors are logged and
        /// swallowed, so the caller cannot tell if the add failed.
        /// </summary>
        public async Task AddFavouritePartAsync(string partId, CancellationToken ct = default)
        {
            try
            {
                await bffAvatarClient.AddFavouritePartAsync(partId, ct);
                // Skipped while the set is not loaded; the next load fetches the server list,
                // which already includes this part.
                favouritePartsSet?.TryAdd(partId, 0);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not add part {PartId} to user's favourites, cause: {Message}", partId, e.Message);
            }
        }

        /// <summary>
        /// Mirrors AddFavouritePartAsync: server first, local set only on success, and errors are
        /// swallowed.
        /// </summary>
        public async Task RemoveFavouritePartAsync(string partId, CancellationToken ct = default)
        {
            try
            {
                await bffAvatarClient.RemoveFavouritePartAsync(partId, ct);
                // Removing an id that is absent, or removing before the set is loaded, is a no-op.
                favouritePartsSet?.TryRemove(partId, out _);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not remove part {PartId} from user's favourites, cause: {Message}", partId, e.Message);
            }
        }

        /// <summary>
        /// Not cached: every call hits the server, and a null response or a failure both give an
        /// empty list.
        /// </summary>
        public async Task<List<AvatarGaragePresetData>> GetCustomUserAvatarPresetsAsync(CancellationToken ct = default)
        {
            try
            {
                var data = await bffAvatarClient.GetCreatedPresetsAsync(ct);

                return data?.Data?.ToAllAvatarGaragePresetData() ?? new List<AvatarGaragePresetData>();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not retrieve created avatar presets, cause: {Message}", e.Message);
                return new List<AvatarGaragePresetData>();
            }
        }

        /// <summary>
        /// Returns whatever string the client returns for the new preset. An empty string means
        /// creation failed, including when parts is null.
        /// </summary>
        public async Task<string> CreateCustomUserAvatarPreset(string title, List<AvatarPart> parts, string originalPresetId = null, CancellationToken ct = default)
        {
            try
            {
                return await bffAvatarClient.CreateCustomPresetAsync
                (new CustomAvatarPresetRequestBody {PresetTitle = title, OriginalPresetId = originalPresetId, Parts = parts.Select(p => p.ToAvatarPartRequest()).ToList()});
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not create new user created avatar preset, cause: {Message}", e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Failures are logged only, so the caller gets no signal that the update did not happen.
        /// </summary>
        public async Task UpdateCustomUserAvatarPreset(string presetId, string title, List<AvatarPart> parts, string originalPresetId = null, CancellationToken ct = default)
        {
            try
            {
                await bffAvatarClient.UpdateCreatedPresetAsync(presetId,
                    new CustomAvatarPresetRequestBody {PresetTitle = title, OriginalPresetId = originalPresetId, Parts = parts.Select(p => p.ToAvatarPartRequest()).ToList()},
                    ct);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not update user created avatar preset {PresetId}, cause: {Message}", presetId, e.Message);
            }
        }

        /// <summary>
        /// Failures are logged only, so the caller gets no signal that the deletion did not happen.
        /// </summary>
        public async Task DeleteCustomUserAvatarPreset(string presetId, CancellationToken ct = default)
        {
            try
            {
                await bffAvatarClient.DeleteCreatedPresetAsync(presetId, ct);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Can not delete user created avatar preset {PresetId}, cause: {Message}", presetId, e.Message);
            }
        }
        
        /// <summary>
        /// Async void, so the publisher does not wait for the invalidation to finish. The catch
        /// keeps exceptions from escaping a method nobody awaits.
        /// </summary>
        public async void Handle(SelectedLanguageChangedMessage message)
        {
            if (Debug)
                Log.Debug("Try to invalidate of user's avatar data cache");
            
            try
            {
                // Only the preset catalogue, category types and categories are invalidated here.
                // User presets, category parts and the setup keep their entries.
                await avatarPresetsCache.InvalidateAllAsync();
                await avatarCategoryTypesCache.InvalidateAllAsync();
                await avatarCategoriesCache.InvalidateAllAsync();
                
                Log.Info("Invalidating of user's avatar data finished");
            }
            catch (Exception e)
            {
                Log.Warn(e, "Invalidating of user's avatar data fail, cause: {Message}", e.Message);
            }
        }

        /// <summary>
        /// Async void like the other handlers, with the same catch for the same reason; the message
        /// carries no data.
        /// </summary>
        public async void Handle(AvatarGenderChangedMessage message)
        {
            if (Debug)
                Log.Debug("Try to invalidate of user's avatar data cache");
            
            try
            {
                // Category parts are the only cache touched on a gender change.
                await avatarCategoryPartsCache.InvalidateAllAsync();
                
                Log.Info("Invalidating of user's avatar data finished");
            }
            catch (Exception e)
            {
                Log.Warn(e, "Invalidating of user's avatar data fail, cause: {Message}", e.Message);
            }
        }
        
        /// <summary>
        /// Async void handler; the catch keeps failures from escaping it.
        /// </summary>
        public async void Handle(CareerLevelChangedMessage message)
        {
            if (Debug)
                Log.Debug("Try to invalidate of user's avatar data cache");
            
            try
            {
                // Invalidates the presets, category parts, user presets and setup caches in
                // sequence, leaving categories and category types untouched. A failure part-way
                // skips the remaining caches.
                await avatarPresetsCache.InvalidateAllAsync();
                await avatarCategoryPartsCache.InvalidateAllAsync();
                await userPresetsCache.InvalidateAllAsync();
                await currentUserAvatarSetupCache.InvalidateAllAsync();
                
                Log.Info("Invalidating of user's avatar data finished");
            }
            catch (Exception e)
            {
                Log.Warn(e, "Invalidating of user's avatar data fail, cause: {Message}", e.Message);
            }
        }
    }
}
