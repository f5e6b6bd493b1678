/*
 * Caches each user's avatar setup as a file-backed entry, where the key's value is the identifier
 * passed to the avatar client. ResolveAsync fetches one setup and stores it through Add, which
 * records the ETag and size from the response along with default lifetimes. Refresh fetches again
 * and rewrites storage only when IsNewer accepts the response, but it always returns an item
 * holding the fresh data. Load reads an existing stored entry, and Update stores a value supplied
 * by the caller.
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
   public class UserAvatarSetupCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, UserAvatarSetup>
   {
      private readonly IBffAvatarClient avatarClient;
      private readonly ICurrentDateTimeProvider currentDateTimeProvider;

      public UserAvatarSetupCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(setup)
      {
         this.avatarClient = avatarClient;
         this.currentDateTimeProvider = currentDateTimeProvider;
      }

      /// <inheritdoc />
      public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
      {
         // No key check is made here. id.Key goes straight to the client, so a null id fails on
         // dereference rather than with an ArgumentException.
         ContractWithHttpMetadataWrapper<UserAvatarContractData> wrapper = await avatarClient.GetUserAvatarSetup(id.Key, ct);
         UserAvatarSetup data = wrapper.Data.ToUserAvatarSetup();
         // A null mapping result is stored as an empty setup, so a cached entry never holds null
         // from this path.
         return Add(id, data ?? new UserAvatarSetup(), wrapper.ResponseMetadata.FromBffMetadata());
      }

      /// <inheritdoc />
      public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup> item, CancellationToken ct)
      {
         ContractWithHttpMetadataWrapper<UserAvatarContractData> wrapper = await avatarClient.GetUserAvatarSetup(item.Id.Key, ct);
         UserAvatarSetup setup = wrapper.Data.ToUserAvatarSetup() ?? new UserAvatarSetup();
         // The clock is read after the fetch completes, so the refreshed timestamps reflect the
         // moment the response arrived.
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         HttpOperationResponseMetadata metadata = wrapper.ResponseMetadata;
         // Storage is rewritten only for a newer response; the returned item is still built from
         // the freshly fetched setup, which is empty when the response carries none.
         if (IsNewer(metadata, item))
         {
            ItemDao.SaveOrUpdate(item.Id, setup ?? new UserAvatarSetup());
         }

         // Missing response metadata keeps the previous ETag and Size. For example, a null
         // ContentSize leaves item.Size unchanged instead of resetting it to zero.
         UserAvatarSetupCacheItem cacheItem = new UserAvatarSetupCacheItem(item, setup) { LastUpdated = now, ETag = metadata?.ETag ?? item.ETag, LastUsed = now, Size = metadata?.ContentSize ?? item.Size };
         return cacheItem;
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
      {
         // Any key with a value is accepted. Null comes back when the definition is missing, the
         // key has no value, or no stored file exists for it.
         if (itemDef is null || itemDef.Id.HasValue != true || !ItemDao.Exists(itemDef.Id))
         {
            return null;
         }
         UserAvatarSetup data = ItemDao.Get(itemDef.Id);
         return new UserAvatarSetupCacheItem(itemDef, data);
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup> Update(UserAvatarSetup newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
      {
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         // The value is written before the item is built. Only the timestamps change here; ETag
         // and Size are left as the constructor takes them from the old item.
         ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
         UserAvatarSetupCacheItem newCacheItem = new UserAvatarSetupCacheItem(oldCacheItem, newValue) { LastUpdated = now, LastUsed = now };
         return newCacheItem;
      }

      /// <inheritdoc />
      public override ISydenorCacheItem<SydenorCacheStringKey, UserAvatarSetup> Add(SydenorCacheStringKey id, UserAvatarSetup newValue, ApiOperationResponseMetadata apiMetadata)
      {
         // One clock reading sets CreatedAt, LastUpdated and LastUsed, so a new item starts with
         // all three equal.
         DateTimeOffset now = currentDateTimeProvider.GetNow();
         ItemDao.SaveOrUpdate(id, newValue);
         // Null metadata gives Size 0 and a null ETag. This method has no default for apiMetadata,
         // so every caller must pass the argument, even if it is null.
         SydenorCacheItemSettings<SydenorCacheStringKey> itemDef = new SydenorCacheItemSettings<SydenorCacheStringKey>
         {
            Id = id, CreatedAt = now, LastUpdated = now, LastUsed = now, Size = apiMetadata?.ContentSize ?? 0, ETag = apiMetadata?.ETag, LifeTime = CacheSetup.DefaultItemLifeTime, ValidityTime = CacheSetup.DefaultItemValidityTime
         };
         UserAvatarSetupCacheItem newCacheItem = new UserAvatarSetupCacheItem(itemDef, newValue);
         return newCacheItem;
      }
   }
}
