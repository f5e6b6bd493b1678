/*
 * Supplies avatar asset files through the download-based cache provider, queued on QueueId.Cache,
 * and resolves relative ids against a CDN base URI that is fixed at construction.
 * CreateLocalFileId turns an id into a bare local file name, and CreateFileUri turns an id into
 * the address to download.
 */
using System;
using System.IO;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;

namespace Sydenor.Backend.Avatar.CacheItemProvider
{
    public class BasicAvatarAssetCacheItemProvider : BaseFileDownloadCacheItemProvider<SydenorCacheStringKey>
    {
        private readonly Uri baseCdnHost;

        public BasicAvatarAssetCacheItemProvider(IDownloaderFactory downloaderFactory, string baseCdnHostUri, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(downloaderFactory, currentDateTimeProvider, setup, QueueId.Cache)
        {
            if (string.IsNullOrEmpty(baseCdnHostUri))
            {
                throw new ArgumentNullException("baseCdnHostUri");
            }

            // A string that is not a valid absolute URI makes the Uri constructor throw
            // UriFormatException here.
            this.baseCdnHost = new Uri(baseCdnHostUri);
        }

        /// <summary>
        /// For an absolute id, the query string is dropped and only the last path segment is kept.
        /// An absolute id whose path is /skins/hat.png gives hat.png, and a relative id
        /// "skins/hat.png" also gives hat.png.
        /// </summary>
        protected override string CreateLocalFileId(string id)
        {
            if (Uri.TryCreate(id, UriKind.Absolute, out var localUri))
            {
                id = localUri.LocalPath;
            }

            return Path.GetFileName(id);
        }

        protected override string CreateFileUri(string id)
        {
            if (Uri.TryCreate(id, UriKind.Absolute, out var remoteUri))
            {
                return id;
            }

            // Relative ids follow standard URI resolution. With a base path of /assets/files/ the
            // id hat.png gives /assets/files/hat.png. Without the trailing slash it gives
            // /assets/hat.png, and an id that starts with / replaces the whole base path.
            var uri = new Uri(baseCdnHost, id);
            return uri.ToString();
        }
    }
}
