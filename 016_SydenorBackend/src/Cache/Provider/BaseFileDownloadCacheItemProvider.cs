/*
 * Cache provider whose values are paths of downloaded files. ResolveAsync downloads a key's file
 * to a path under the cache's data directory and builds a new item. Refresh downloads again into
 * the item's existing path, handing the downloader the stored ETag and update time. Load and
 * Delete work on the file on disk, while Update and Add throw. Subclasses map a key to its remote
 * URI and to its relative local name, and the time provider stamps every created, updated and used
 * time.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using Sydenor.Http.Operation;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class BaseFileDownloadCacheItemProvider<K> : BaseCacheItemProvider<K, string>
        where K : ISydenorCacheKey
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Absolute root for downloaded files, computed once in the constructor; GetLocalFileId
        /// joins subclass-made names under it.
        /// </summary>
        private readonly string baseDataDir;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly IDownloaderFactory downloaderFactory;
        /// <summary>
        /// Queue passed to every DownloadAsync call of this provider; it defaults to CacheRequests.
        /// </summary>
        private readonly QueueId downloaderQueue;

        protected BaseFileDownloadCacheItemProvider(
            IDownloaderFactory downloaderFactory,
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup,
            QueueId downloaderQueue = QueueId.CacheRequests
        ) : base(setup)
        {
            this.downloaderFactory = downloaderFactory ?? throw new ArgumentNullException(nameof(downloaderFactory));
            // Read from the configuration only here, so a later change to the data directory does
            // not move an existing provider's files.
            this.baseDataDir = CacheSetup.CreateCachePathAbsolute(AppConfig.Storage.DataDir);
            this.currentDateTimeProvider = currentDateTimeProvider;
            this.downloaderQueue = downloaderQueue;
        }

        public override async Task<ISydenorCacheItem<K, string>> ResolveAsync(K id, CancellationToken ct)
        {
            var uri = this.CreateFileUri(id.Key);
            var localFileId = this.GetLocalFileId(id.Key);
            var downloader = this.downloaderFactory.CreateBasicFileDownloader(
                uri,
                localFileId
            );

            // StartNew with an async lambda returns a task wrapping the download task. Unwrap
            // makes the await wait for the download result, not just for the lambda to start.
            // LongRunning hints the scheduler to use a dedicated thread for the start.
            var result =
                await Task.Factory.StartNew(
                        async () =>
                            await downloader
                                .DownloadAsync(downloaderQueue, ct)
                                .ConfigureAwait(false),
                        TaskCreationOptions.LongRunning
                    )
                    .Unwrap();

            // On success, CreatedAt, LastUpdated and LastUsed share one now value. Size and ETag
            // are read from the downloader after it finished, and the life and validity times come
            // from the cache defaults.
            if (result.Status == DownloaderResultStatus.Ok)
            {
                var now = currentDateTimeProvider.GetNow();
                return new BasicCacheItem<K, string>(
                    new SydenorCacheItemSettings<K>()
                    {
                        Id = id,
                        LocalStoreId = localFileId,
                        CreatedAt = now,
                        LastUpdated = now,
                        Size = downloader.ContentLength,
                        LastUsed = now,
                        ETag = downloader.ETag,
                        LifeTime = CacheSetup.DefaultItemLifeTime,
                        ValidityTime = CacheSetup.DefaultItemValidityTime,
                    },
                    localFileId
                );
            }
            else if (result.Status == DownloaderResultStatus.Cancelled)
            {
                // Cancellation is raised as OperationCanceledException so callers can tell it
                // apart from a failed download.
                throw new OperationCanceledException($"Item with id: {id} download cancelled");
            }
            else
            {
                // Every other status lands here, including NoDownload, which only Refresh accepts;
                // it is logged with its error code and text and then thrown as ArgumentException.
                Log.Warn(
                    "Item with id: {Id} can not be downloaded status: {Status}, error message: [{ErrorCode}] {ErrorText}",
                    id,
                    result.Status,
                    result.ErrorCode,
                    result.ErrorText
                );
                throw new ArgumentException($"Item with id: {id} can not be downloaded");
            }
        }

        public override async Task<ISydenorCacheItem<K, string>> Refresh(
            ISydenorCacheItem<K, string> item,
            CancellationToken ct
        )
        {
            var uri = this.CreateFileUri(item.Id.Key);
            var downloader = this.downloaderFactory.CreateBasicFileDownloader(
                uri,
                item.LocalStoreId
            );
            // The stored ETag and LastUpdated are handed to the downloader before the request. The
            // switch below treats NoDownload as success, leaving ETag and Size unchanged.
            downloader.ETag = item.ETag;
            downloader.LastModified = item.LastUpdated;
            var result =
                await Task.Factory.StartNew(
                        async () =>
                            await downloader
                                .DownloadAsync(downloaderQueue, ct)
                                .ConfigureAwait(false),
                        TaskCreationOptions.LongRunning
                    )
                    .Unwrap();
            var now = currentDateTimeProvider.GetNow();
            // The copy keeps the item's settings and local path, and only LastUpdated and LastUsed
            // move to now. Even a NoDownload result therefore renews the item's update time. The
            // copy is also built for the failing statuses, but it is dropped when they throw.
            BasicCacheItem<K, string> newItem = new BasicCacheItem<K, string>(item, item.LocalStoreId)
            {
                LastUpdated = now,
                LastUsed = now,
            };
            switch (result.Status)
            {
                case DownloaderResultStatus.Ok:
                {
                    // Only an actual download replaces ETag and Size.
                    newItem.ETag = downloader.ETag;
                    newItem.Size = downloader.ContentLength;
                    return newItem;
                }
                case DownloaderResultStatus.NoDownload:
                    return newItem;
                case DownloaderResultStatus.Cancelled:
                    throw new OperationCanceledException($"Item with id: {item.Id} download cancelled");
                default:
                    Log.Warn(
                        "Item with id: {Id} can not be downloaded status: {Status}, error message: [{ErrorCode}] {ErrorText}",
                        item.Id,
                        result.Status,
                        result.ErrorCode,
                        result.ErrorText
                    );
                    throw new ArgumentException($"Item with id: {item.Id} can not be downloaded");
            }
        }

        public override ISydenorCacheItem<K, string> Load(ISydenorCacheItem<K> itemDef)
        {
            // Returns null for a missing definition, an empty key or a file no longer on disk.
            // Otherwise the stored path itself becomes the item's value, without reading the file.
            if (itemDef == null ||
                string.IsNullOrEmpty(itemDef.Id.Key) ||
                !File.Exists(itemDef.LocalStoreId))
            {
                return null;
            }

            return new BasicCacheItem<K, string>(itemDef, itemDef.LocalStoreId);
        }

        public override void Delete(ISydenorCacheItem<K> item)
        {
            // Removes only the downloaded file at the item's path.
            FileUtils.DeleteFile(item.LocalStoreId);
        }

        public override ISydenorCacheItem<K, string> Update(string newValue, ISydenorCacheItem<K> oldCacheItem)
        {
            throw new NotImplementedException("Update method for file downloader provider is not implemented");
        }

        public override ISydenorCacheItem<K, string> Add(K id, string newValue, ApiOperationResponseMetadata apiMetadata = null)
        {
            throw new NotImplementedException("Add method for file downloader provider is not implemented");
        }

        /// <summary>
        /// Example: with a data root of /data/cache and a local id of img/42.png, the result is
        /// /data/cache/img/42.png. Path.Combine returns the second part alone if that part is
        /// rooted.
        /// </summary>
        private string GetLocalFileId(string id)
        {
            var localPath = this.CreateLocalFileId(id);
            var fileId = Path.Combine(baseDataDir, localPath);
            return fileId;
        }

        /// <summary>
        /// Must give a path relative to the data root. Keys mapped to the same name share, and
        /// overwrite, one file.
        /// </summary>
        protected abstract string CreateLocalFileId(string id);
        /// <summary>
        /// Address fetched for the key by both ResolveAsync and Refresh.
        /// </summary>
        protected abstract string CreateFileUri(string id);
    }
}
