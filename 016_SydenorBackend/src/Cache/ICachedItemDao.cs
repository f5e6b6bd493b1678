namespace Sydenor.Backend.Cache
{
	/// <summary>
	/// Keys are plain ISydenorCacheKey, so one DAO accepts any key type.
	/// </summary>
	public interface ICachedItemDao<T>
	{
		void SaveOrUpdate(ISydenorCacheKey id, T value);
        
		T Get(ISydenorCacheKey id);
        
		bool Exists(ISydenorCacheKey id);
        
		void Delete(ISydenorCacheKey id);
	}
}
