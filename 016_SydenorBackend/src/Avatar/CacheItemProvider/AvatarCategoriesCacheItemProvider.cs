/*
 * Caches avatar category data fetched through IBffAvatarClient and persists it with the ItemDao
 * inherited from the file-storage base provider. The generic base runs the load, refresh, resolve,
 * update and add steps for one fixed key. Subclasses supply only that key and a BffRequest that
 * fetches the data and converts both it and its response metadata. ResolveAsync fetches and then
 * hands off to Add, which writes storage and builds a new item with the default lifetime and
 * validity. Refresh also fetches, but it rewrites storage only when IsNewer approves. The second
 * provider fetches the parts of one category, using the key text as the category id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Operation;
using Sydenor.Backend.Http.RequestManager;

namespace Sydenor.Backend.Avatar.CacheItemProvider
{
    public abstract class AvatarCategoriesCacheItemProviderBase<T> : BaseFileStorageCacheItemProvider<SydenorCacheStringKey,T> where T:new()
    {
        /// <summary>
        /// Shared with subclasses so their BffRequest overrides can call the avatar endpoints.
        /// </summary>
        protected readonly IBffAvatarClient avatarClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        /// <summary>
        /// The only key ResolveAsync accepts; any other key is rejected before a request is sent.
        /// </summary>
        protected abstract string SingleItemId { get; }

        public AvatarCategoriesCacheItemProviderBase(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(setup)
        {
            this.avatarClient = avatarClient;
            this.currentDateTimeProvider = currentDateTimeProvider;
        }
        /// <summary>
        /// Reads from storage only, never from the network: it returns null when the definition is
        /// null, its id has no value, or nothing is stored under it. Otherwise it wraps the stored
        /// value with the definition's settings.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey,T> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            if (itemDef == null || !itemDef.Id.HasValue || !ItemDao.Exists(itemDef.Id))
            {
                return null;
            }
            return new BasicCacheItem<SydenorCacheStringKey,T>(itemDef, ItemDao.Get(itemDef.Id));
        }

        /// <summary>
        /// Each subclass performs the request here and returns the converted data together with
        /// metadata such as ETag and content size.
        /// </summary>
        protected abstract Task<MetadataResponse<T>> BffRequest(CancellationToken ct);

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey,T>> Refresh(ISydenorCacheItem<SydenorCacheStringKey,T> item, CancellationToken ct)
        {
            var response = await this.BffRequest(ct);
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();
            // A missing Data is replaced by a new T(), so neither storage nor the returned item
            // holds null.
            var languages = response.Data ?? new T();
            var metadata = response.Metadata;

            // Storage is rewritten only when IsNewer approves the metadata against the current
            // item, but the item built below always carries the fetched data.
            if (IsNewer(metadata, item))
            {
                this.ItemDao.SaveOrUpdate(item.Id, languages ?? new T());
            }

            // ETag and Size fall back to the old item's values when the response has no metadata.
            var bci = new BasicCacheItem<SydenorCacheStringKey,T>(item, languages)
            {
                LastUpdated = now,
                ETag =metadata?.ETag ?? item.ETag,
                LastUsed = now,
                Size = metadata?.ContentSize ?? item.Size
            };
            return bci;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey,T>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // Rejects a null key, a key without a value, or any key other than SingleItemId. For
            // example, AvatarCategoryCacheItemProvider accepts only "all_avatar_categories".
            if (id?.HasValue != true || id.Key != SingleItemId)
            {
                throw new ArgumentNullException($"Id: {id} is not supported");
            }

            var response = await this.BffRequest(ct);
            
            return this.Add(id, response.Data??new T(), response.Metadata);
        }

        public override ISydenorCacheItem<SydenorCacheStringKey,T> Update(T newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            // Saves the new value first, then builds the item from oldCacheItem's settings, with
            // only LastUpdated and LastUsed set to now.
            var now = (DateTimeOffset) this.currentDateTimeProvider.GetNow();
            this.ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
            var bci = new BasicCacheItem<SydenorCacheStringKey,T>(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now
            };

            return bci;
        }

        /// <summary>
        /// Overwrites any stored value for the id. Size is 0 and ETag is null when no metadata is
        /// passed.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey,T> Add(SydenorCacheStringKey id, T newValue, ApiOperationResponseMetadata apiMetadata = null)
        {
            this.ItemDao.SaveOrUpdate(id, newValue);
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            var bci = new BasicCacheItem<SydenorCacheStringKey,T>(new SydenorCacheItemSettings<SydenorCacheStringKey>
            {
                Id = id,
                CreatedAt = now,
                LastUpdated = now,
                LastUsed = now,
                LifeTime = this.CacheSetup.DefaultItemLifeTime,
                ValidityTime = this.CacheSetup.DefaultItemValidityTime,
                Size = apiMetadata?.ContentSize??0,
                ETag =apiMetadata?.ETag,
            },newValue);
            return bci;
        }
    }
    
    public class AvatarCategoryCacheItemProvider : AvatarCategoriesCacheItemProviderBase<Model.AvatarCategoriesData>
    {
        public const string AllCategoriesItemId = "all_avatar_categories";
        
        protected override string SingleItemId { get; } = AllCategoriesItemId;

        public AvatarCategoryCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(avatarClient, currentDateTimeProvider, setup)
        {
        }
        
        /// <summary>
        /// Converts the client's category data with ToAvatarCategoriesData and its response
        /// metadata with FromBffMetadata into the shared MetadataResponse shape.
        /// </summary>
        protected override async Task<MetadataResponse<AvatarCategoriesData>> BffRequest(CancellationToken ct)
        {
            var responseWithMetadata = await this.avatarClient.GetPartCategoriesAsync(ct);

            Model.AvatarCategoriesData cachedData = responseWithMetadata.Data.ToAvatarCategoriesData();
            ApiOperationResponseMetadata metadata = responseWithMetadata.ResponseMetadata.FromBffMetadata();

            return new MetadataResponse<AvatarCategoriesData>
            {
                Data = cachedData,
                Metadata = metadata
            };
        }
    }
    
    
    /// <summary>
    /// Uses a different base class than the categories provider, and its request depends on the key
    /// rather than on a fixed SingleItemId.
    /// </summary>
    public class AvatarCategoryPartsCacheItemProvider : BaseAvatarWithoutPersistCacheItemProvider<Model.AvatarUserCategoryPartsData>
    {
        public AvatarCategoryPartsCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) :
            base(avatarClient, currentDateTimeProvider, setup)
        {
        }
        protected override async Task<MetadataResponse<AvatarUserCategoryPartsData>> BffRequest(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The key's text is sent as the category id, so each key caches the parts of one
            // category.
            var responseWithMetadata = await this.avatarClient.GetCategoryPartsAsync(id.Key, ct);

            var cachedData = responseWithMetadata.Data.ToAvatarUserCategoryPartsData();
            ApiOperationResponseMetadata metadata = responseWithMetadata.ResponseMetadata.FromBffMetadata();

            return new MetadataResponse<AvatarUserCategoryPartsData>
            {
                Data = cachedData,
                Metadata = metadata
            };
        }
    }
}
