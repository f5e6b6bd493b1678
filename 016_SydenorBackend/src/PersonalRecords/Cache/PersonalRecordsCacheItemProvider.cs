/*
 * Caches the complete personal-record list from the BFF client under the single key
 * "all_personal_records". The list is persisted through ItemDao and wrapped in
 * PersonalRecordsCacheItem. ResolveAsync fetches the list and stores it via Add. Refresh fetches
 * again but writes storage only when IsNewer reports newer metadata. Load rebuilds an item from
 * storage, and Update persists a caller-supplied list. Every timestamp comes from the injected
 * date-time provider, so tests can control it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.PersonalRecords.Model.DataContainer;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.PersonalRecords.Cache
{
    public class PersonalRecordsCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, PersonalRecordData[]>
	{
		internal const string AllPersonalRecordsId = "all_personal_records";
		private readonly IBffPersonalRecordsClient bffClient;
		private readonly ICurrentDateTimeProvider currentDateTimeProvider;
		
		public PersonalRecordsCacheItemProvider(
            IBffPersonalRecordsClient bffClient,
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup) : base(setup, null)
		{
			this.currentDateTimeProvider = currentDateTimeProvider;
			this.bffClient = bffClient;
		}
        
		public override async Task<ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData[]>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
		{
			// A null id, an empty key or any other key throws ArgumentException.
			if (string.IsNullOrEmpty(id?.Key) || id.Key != AllPersonalRecordsId)
				throw new ArgumentException($"Id: {id} is not supported");
			
			var apiResult = await bffClient.GetPersonalRecords(ct);
			// Null entries are dropped. A null response or null Data leaves data null, and Add
			// then stores it as an empty array.
			var data = apiResult?.Data?.Where(r=>r != null)
                .Select(r=>new PersonalRecordData(r))
                .ToArray();
			
			return Add(id, data, apiResult != null ? apiResult.ResponseMetadata.FromBffMetadata() : null);
		}
		
		public override async Task<ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData []>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData []> item, CancellationToken ct)
		{
			var response = await bffClient.GetPersonalRecords(ct);
			var now = (DateTimeOffset)currentDateTimeProvider.GetNow();
			// Unlike ResolveAsync, this path dereferences the response without a null check.
			var meta = response.ResponseMetadata.FromBffMetadata();

			var data = response.Data?.Where(r=>r != null)
                .Select(r => new PersonalRecordData(r))
                .ToArray() ?? Array.Empty<PersonalRecordData>();
			
			// When the response is not newer, storage keeps its old content, but the returned item
			// still carries the freshly fetched data.
			if (IsNewer(meta, item))
			{
				ItemDao.SaveOrUpdate(item.Id, data);
			}

			// ETag and Size keep the previous item's values when the response metadata lacks them.
			var newItem = new PersonalRecordsCacheItem(item, data)
			{
				LastUpdated = now,
				ETag = meta?.ETag != null ? meta.ETag : item.ETag,
				LastUsed = now,
				Size = meta?.ContentSize != null ? meta.ContentSize.Value : item.Size,
			};

			return newItem;
		}

		public override ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData[]> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
		{
			if (itemDef != null && itemDef.Id.HasValue && itemDef.Id.Key == AllPersonalRecordsId)
			{
				// Returns null for any other key, or when storage holds nothing for this key.
				if (ItemDao.Exists(itemDef.Id))
				{
					var item = new PersonalRecordsCacheItem(itemDef, ItemDao.Get(itemDef.Id));
					return item;
				}
			}

			return null;
		}

		public override ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData[]> Update(PersonalRecordData[] newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
		{
			var now = (DateTimeOffset)currentDateTimeProvider.GetNow();
			
			// Writes unconditionally, with no metadata comparison as in Refresh.
			ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
			
			var newItem = new PersonalRecordsCacheItem(oldCacheItem, newValue)
			{
				LastUpdated = now,
				LastUsed = now
			};

			return newItem;
		}
		
		public override ISydenorCacheItem<SydenorCacheStringKey, PersonalRecordData[]> Add(
            SydenorCacheStringKey id, PersonalRecordData[] newValue, ApiOperationResponseMetadata metadata = null)
		{
			var now = (DateTimeOffset)currentDateTimeProvider.GetNow();
			// Null input is stored as an empty array, both on disk and in the item.
			var data = newValue ?? Array.Empty<PersonalRecordData>();
			ItemDao.SaveOrUpdate(id, data);

			// The item's Id is always built from AllPersonalRecordsId, while the storage write
			// above uses the id argument. Size falls back to 0 when the metadata has no content
			// size.
			var newItem = new PersonalRecordsCacheItem(
				new SydenorCacheItemSettings<SydenorCacheStringKey>
				{
					Id = new SydenorCacheStringKey(AllPersonalRecordsId),
					CreatedAt = now,
					LastUpdated = now,
					ETag = metadata?.ETag,
					Size = metadata?.ContentSize ?? default,
					LastUsed = now,
					LifeTime = CacheSetup.DefaultItemLifeTime,
					ValidityTime = CacheSetup.DefaultItemValidityTime
				}, data)
			{
				LastUpdated = now,
				LastUsed = now
			};

			return newItem;
		}
	}
}
