/*
 * Caches the avatar presets list, fetched through the avatar client, as a single file-backed entry
 * under one fixed key. ResolveAsync fetches and hands off to Add, which writes storage and builds
 * item settings from default lifetime values and response metadata. Refresh fetches again and
 * rewrites storage only when IsNewer accepts the response. Load reads an existing stored entry
 * back, and Update writes a value supplied by the caller. Every timestamp comes from the injected
 * time provider.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using JetBrains.Annotations;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Avatar.CacheItemProvider
{
   public class UserAvatarPresetsCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, UserAvatarPresetsData>
   {
      /// <summary>
      /// This is the only key the provider serves: ResolveAsync throws for any other key, and Load
      /// returns null for it.
      /// </summary>
      internal const string UserAvatarPresetsId = "user_avatar_presets";
      private readonly IBffAvatarClient avatarClient;
      private readonly ICurrentDateTimeProvider currentDateTimeProvider;

      public UserAvatarPresetsCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(setup)
      {
         this.currentDateTimeProvider = currentDateTimeProvider;
         this.avatarClient = avatarClient;
      }

      /// <inheritdoc />
      public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
      {
         // A null key, a key without a value, or a foreign key is rejected before any network call
         // is made.
         if (id?.HasValue != true || id.Key != UserAvatarPresetsId)
         {
            throw new ArgumentException($"Id: {id} is not supported");
         }
         ContractWithHttpMetadataWrapper<AvatarUserPresetsContractData> wrapper = await avatarClient.GetAvailablePresetsAsync(ct);
         // A null mapping result is replaced by an empty presets object, so Add never stores null
         // from this path. The HTTP metadata is converted so that Add can take ETag and size from
         // it.
         return Add(id, wrapper.Data.ToUserAvatarPresetsData() ?? new UserAvatarPresetsData(), wrapper.ResponseMetadata.FromBffMetadata());
      }

      /// <inheritdoc />
      public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData> item, CancellationToken ct)
      {
         ContractWithHttpMetadataWrapper<AvatarUserPresetsContractData> wrapper = await avatarClient.GetAvailablePresetsAsync(ct);
         // The clock is read after the awaited fetch, so LastUpdated and LastUsed reflect the
         // moment the response arrived.
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         HttpOperationResponseMetadata metadata = wrapper.ResponseMetadata;
         UserAvatarPresetsData data = wrapper.Data.ToUserAvatarPresetsData() ?? new UserAvatarPresetsData();
         // IsNewer compares the response metadata with the cached item to decide whether the
         // stored file is replaced.
         if (IsNewer(metadata, item))
         {
            ItemDao.SaveOrUpdate(item.Id, data ?? new UserAvatarPresetsData());
         }
         // The returned item still carries the fresh data, empty when the response carries none,
         // even when the file was not rewritten. Missing response metadata keeps the old ETag and Size.
         UserAvatarPresetsCacheItem cacheItem = new UserAvatarPresetsCacheItem(item, data) { LastUpdated = now, ETag = metadata?.ETag ?? item.ETag, LastUsed = now, Size = metadata?.ContentSize ?? item.Size };
         return cacheItem;
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
      {
         // Any failed check yields null rather than an exception: a missing definition, a
         // valueless or foreign key, or no stored file.
         if (itemDef is null || itemDef.Id.HasValue != true || itemDef.Id.Key != UserAvatarPresetsId || !ItemDao.Exists(itemDef.Id))
         {
            return null;
         }

         UserAvatarPresetsData data = ItemDao.Get(itemDef.Id);
         return new UserAvatarPresetsCacheItem(itemDef, data);
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData> Update(UserAvatarPresetsData newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
      {
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         // Storage is written before the item is built. Only the two timestamps are set here, and
         // ETag and Size are left as the constructor takes them from the old item.
         ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
         UserAvatarPresetsCacheItem newCacheItem = new UserAvatarPresetsCacheItem(oldCacheItem, newValue) { LastUpdated = now, LastUsed = now };
         return newCacheItem;
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarPresetsData> Add(SydenorCacheStringKey id, UserAvatarPresetsData newValue, ApiOperationResponseMetadata apiMetadata = null)
      {
         // A single clock reading feeds CreatedAt, LastUpdated and LastUsed, so all three are
         // equal on a newly added item.
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         ItemDao.SaveOrUpdate(id, newValue);
         // When no metadata is passed, as with the default argument, Size becomes 0 and ETag stays
         // null. Lifetime and validity always come from the cache setup defaults.
         SydenorCacheItemSettings<SydenorCacheStringKey> itemDef = new SydenorCacheItemSettings<SydenorCacheStringKey>
         {
            Id = id, CreatedAt = now, LastUpdated = now, LastUsed = now, Size = apiMetadata?.ContentSize ?? 0, ETag = apiMetadata?.ETag, LifeTime = CacheSetup.DefaultItemLifeTime, ValidityTime = CacheSetup.DefaultItemValidityTime
         };
         UserAvatarPresetsCacheItem newCacheItem = new UserAvatarPresetsCacheItem(itemDef, newValue);
         return newCacheItem;
      }
   }
}
