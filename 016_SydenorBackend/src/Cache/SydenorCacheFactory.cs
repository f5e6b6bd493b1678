/*
 * Creates the simple typed cache variants; the one-item struct variant exists only for int.
 */
using System.Linq.Expressions;
using Sydenor.Backend.Cache.Common;

namespace Sydenor.Backend.Cache
{
    public static class SydenorCacheFactory
    {
        public static ISimpleTypedSydenorCache<T> CreateSimpleTypedCache<T>()
        {
            return new BasicSimpleTypedSydenorCache<T>();
        }
        
        public static ISimpleOneItemSydenorCache<T> CreateSimpleOneItemStructTypedCache<T>() where T : struct
        {
            // The cast goes through object because the concrete int cache cannot be converted
            // directly to the generic interface. Any other struct, for example long, throws
            // NotImplementedException at runtime.
            if (typeof(T) == typeof(int))
                return (ISimpleOneItemSydenorCache<T>) (object) new IntInterlockedSimpleOneItemSydenorCache();
            throw new System.NotImplementedException("ISimpleOneItemSydenorCache is not implemented for: " + typeof(T).Name);
        }
        
        public static ISimpleOneItemSydenorCache<T> CreateSimpleOneItemTypedCache<T>() where T : class
        {
            return new RefInterlockedSimpleOneItemSydenorCache<T>();
        }
    }
}
