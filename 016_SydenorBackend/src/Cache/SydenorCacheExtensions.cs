/*
 * Tags duration log scopes with cache payload parameters. Each method returns the same scope typed
 * as its own T, so calls can be chained and a using declaration keeps the concrete scope type.
 */
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Logging.Metrics;

namespace Sydenor.Backend.Cache
{
    public static class SydenorCacheExtensions
    {
        public static T WithSetup<T>(this T scope, SydenorCacheSetup setup) where T : IDurationLogScope
        {
            scope.AddPayloadParam("CacheName", setup.Name);
            return scope;
        }

        public static T WithItemRefreshed<T>(this T scope, bool itemRefreshed) where T : IDurationLogScope
        {
            scope.AddPayloadParam("Refresh", itemRefreshed);
            return scope;
        }
    }
}
