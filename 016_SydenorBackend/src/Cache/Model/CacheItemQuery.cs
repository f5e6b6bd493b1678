using System.Threading.Tasks;

namespace Sydenor.Backend.Cache.Model
{
	/// <summary>
	/// ForceRefreshedGet is the query kind for a forced refresh, alongside a plain Get.
	/// </summary>
	internal enum CacheItemQueryType
	{
		Get,
		ForceRefreshedGet
	}

	internal enum CacheJobType
	{
		Query,
		Manipulation
	}

	/// <summary>
	/// One value per kind of cache change; each query or change is tagged with its type.
	/// </summary>
	internal enum CacheManipulationType
	{
		DeleteItem,
		CleanUnused,
		CheckAndClearOverSize,
		DeleteAll,
		InvalidateAll,
		InvalidateItem,
		InvalidateMatchingItems,
		AddOrUpdateItem
	}

	internal enum CacheMetaDataJobType
	{
		AddOrUpdate,
		Delete,
		DeleteItemsAndInvalidateOthers,
		QueryItem,
		Invalidate
	}
	
	
	internal interface ICacheMetaDataJob
	{
		CacheMetaDataJobType Type { get; }
		/// <summary>
		/// A non-generic Task, so jobs with different results can all be awaited the same way.
		/// </summary>
		Task CommonCompletionSourceTask { get; }
	}
}
