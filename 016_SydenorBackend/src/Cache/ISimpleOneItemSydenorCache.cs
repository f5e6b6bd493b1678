namespace Sydenor.Backend.Cache
{
	public interface ISimpleOneItemSydenorCache<T>
	{
		T Value { get; }

		/// <summary>
		/// Returns a bool, not the stored value, unlike ISydenorCache.AddOrUpdateAsync.
		/// </summary>
		bool AddOrUpdate(T value);
	}
}
