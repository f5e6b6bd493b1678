/*
 * Turns a bucket URL into a string-keyed, persisted cache whose items a
 * BasicAvatarAssetCacheItemProvider fetches from that bucket, and answers asset requests through
 * it. Init must run first because it sets both the cache and the manifest id. Until then
 * GetAssetBundleAsync and GetManifestAsync throw, while ClearAsync does nothing. The manifest is
 * fetched like any other bundle, under an id taken from the bucket URL.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Avatar.CacheItemProvider;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Downloader;

namespace Sydenor.Backend.Avatar
{
    /// <summary>
    /// Downloads the avatar asset bundles from the bucket given to Init into a persisted file cache
    /// and hands back the local paths. The manifest bundle carries the name of the bucket's folder,
    /// as the engine names it when it builds the bundles.
    /// </summary>
    public class AvatarAssetManager : IAvatarAssetManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private const string AssetBundlesCacheName = "asset_bundles";

        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly ISydenorCacheBuilderFactory cacheBuilderFactory;
        private readonly IDownloaderFactory downloaderFactory;

        private ISydenorCache<string> assetBundlesCache;
        private string manifestId;

        /// <summary>
        /// Debug logging needs both the avatar debug switch and the logger's debug level; both are
        /// read again on each use.
        /// </summary>
        private static bool Debug => AppConfig.Debug.DebugAvatar && Log.IsDebugEnabled;

        public AvatarAssetManager(ICurrentDateTimeProvider currentDateTimeProvider,
            ISydenorCacheBuilderFactory cacheBuilderFactory, IDownloaderFactory downloaderFactory)
        {
            this.currentDateTimeProvider = currentDateTimeProvider;
            this.cacheBuilderFactory = cacheBuilderFactory ?? throw new ArgumentNullException(nameof(cacheBuilderFactory));
            this.downloaderFactory = downloaderFactory ?? throw new ArgumentNullException(nameof(downloaderFactory));
        }

        public void Init(string assetBundlesBucketUrl)
        {
            if (Debug)
                Log.Debug("Avatar assets: bucket {Url}", assetBundlesBucketUrl);

            // The manifest id is the last path segment without slashes; a path ending in
            // /bundles/win/ yields "win". A malformed or relative URL makes new Uri throw here,
            // before either field is set.
            manifestId = new Uri(assetBundlesBucketUrl).Segments.Last().Trim('/');
            // The cache is named asset_bundles, belongs to no user, is persisted under the garage
            // parent, and gets its provider from the setup the builder passes in. A second Init
            // replaces both the cache and the manifest id.
            assetBundlesCache = cacheBuilderFactory
                .GetStringCacheBuilder<string>(AssetBundlesCacheName,
                    setup => new BasicAvatarAssetCacheItemProvider(downloaderFactory, assetBundlesBucketUrl,
                        currentDateTimeProvider, setup))
                .WithoutUser()
                .WithPersisting()
                .WithPersistenceParents("garage")
                .Build();
        }

        public Task<string> GetManifestAsync(CancellationToken ct = default)
        {
            return GetAssetBundleAsync(manifestId, ct);
        }

        /// <summary>
        /// Every request goes through the one cache, so a bundle already stored is returned by its
        /// local path rather than downloaded again.
        /// </summary>
        public Task<string> GetAssetBundleAsync(string id, CancellationToken ct = default)
        {
            if (assetBundlesCache == null)
                throw new InvalidOperationException("Avatar asset manager is not initialized");

            return assetBundlesCache.GetAsync(id, ct);
        }

        /// <summary>
        /// Calling this before Init is a no-op rather than an error.
        /// </summary>
        public async Task ClearAsync()
        {
            if (assetBundlesCache == null)
                return;

            await assetBundlesCache.DeleteAllAsync();
        }
    }
}
