/*
 * Character that separates parts of cache keys.
 */
namespace Sydenor.Backend.Cache
{
    public static class CacheConstants
    {
        public const char CacheKeySeparator = '/';
    }
}
