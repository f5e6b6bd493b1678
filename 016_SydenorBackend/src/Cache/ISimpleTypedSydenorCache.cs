/*
 * Synchronous string-keyed cache with get, add-or-update, delete and count.
 */
namespace Sydenor.Backend.Cache
{
	public interface ISimpleTypedSydenorCache<T>
	{
		T Get(string id);

		bool AddOrUpdate(string id, T newValue);

		void Delete(string id);

		int Count { get; }
	}
}
