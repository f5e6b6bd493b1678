/*
 * Represents one cached file: its metadata record, a path under the cache directory named by the
 * key, and a downloader bound at construction to the URL and that path. RefreshAsync lets one
 * refresh at a time proceed per item and downloads after handing over the stored ETag and
 * LastModified. On success it updates the metadata and calls SaveAction so the owner can persist
 * its index. ShouldRefresh and LastRefreshedBefore answer age questions from LastRefreshed.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;


namespace Sydenor.Backend.Http
{
	public class FileUrlCacheItem
	{
		private readonly TimeSpan localValidTimeSpan;
		/// <summary>
		/// Starts set, so the first refresh can proceed. It is reset while a refresh runs and set
		/// again in the finally block.
		/// </summary>
		private readonly AsyncManualResetEvent refreshEvent = new (true);
		private readonly DownloaderRetryPolicy retryPolicy;

		private readonly IFileDownloader downloader;

		/// <summary>
		/// Called after a successful refresh; the owning cache assigns it and clears it on removal.
		/// </summary>
		public Action SaveAction;

		/// <summary>
		/// A LastRefreshed of MinValue makes a new item due for refresh at once.
		/// </summary>
		public FileUrlCacheItem(string dirPath, string key, string url, TimeSpan validTime, DownloaderRetryPolicy retryPolicy)
			: this(dirPath, new FileUrlCacheItemData { Key = key, Url = url, LastRefreshed = DateTime.MinValue }, validTime, retryPolicy)
		{}

		public FileUrlCacheItem(string dirPath, FileUrlCacheItemData data, TimeSpan validTime, DownloaderRetryPolicy retryPolicy)
		{
			Data = data ?? throw new ArgumentNullException(nameof(data));
			// The key is used directly as the file name.
			FilePath = Path.Combine(dirPath, data.Key);
			downloader = IoC.Get<IDownloaderFactory>().CreateBasicFileDownloader(Data.Url, FilePath);
			localValidTimeSpan = validTime;
			this.retryPolicy = retryPolicy;
		}


		public FileUrlCacheItemData Data { get; }

		public string FilePath { get; }

		public bool NotFound { get; private set; }

		/// <summary>
		/// Refreshes the file and the metadata if needed.
		/// </summary>
		public async Task<bool> RefreshAsync(QueueId queueId, CancellationToken token, bool forceRefresh)
		{
			await refreshEvent.WaitAsync(); // prevent more than one refresh per item

			token.ThrowIfCancellationRequested();
			// When CheckAndReset reports false, this call returns false without downloading.
			if (!refreshEvent.CheckAndReset()) return false;

			try
			{
				// check again after locking, maybe it has been refreshed by another thread without us waiting
				if (!forceRefresh && !ShouldRefresh(DateTime.UtcNow)) return false;


				if (string.IsNullOrEmpty(Data.Url))
				{
					SydenorLogger.GetLogger(this).Error("No Url for: {Key}", Data.Key);
					return false;
				}

				downloader.SetIfFileExists(Data.ETag, Data.LastModified);
				downloader.RetryPolicy = retryPolicy;

				// start long-term request
				var response = await downloader.DownloadAsync(queueId, token);

				// handle 404
				// ReSharper disable once SimplifyConditionalTernaryExpression
				NotFound = response.ErrorCode is HttpStatusCode.NotFound ? true : false;

				// success or uncritical 1xx/3xx response
				if (response.IsError || response.IsCancelled) return false;


				// update metadata
				Data.LastRefreshed = DateTime.UtcNow;

				// A null ETag from the response keeps the stored one.
				var newEtag = downloader.ETag;
				if (newEtag != null && newEtag != Data.ETag)
				{
					Data.ETag = newEtag;
				}

				// keep the previous value if the server sends no LastModified
				if (downloader.LastModified is { } dt)
				{
					var serverLastModified = dt.UtcDateTime;
					if (serverLastModified != Data.LastModified)
					{
						Data.LastModified = serverLastModified;
					}
				}
			}
			finally
			{
				// Set in finally, so an exception or early return still lets waiting refreshes
				// proceed.
				refreshEvent.Set();
			}

			// Reached only after a successful download; the early returns skip the save.
			SaveAction?.Invoke();

			return true;
		}

		public bool ShouldRefresh(DateTime time)
		{
			// For example, with 10 hours of validity an item refreshed at 08:00 UTC is due after
			// 18:00 UTC.
			return Data == null || Data.LastRefreshed + localValidTimeSpan < time;
		}

		public bool LastRefreshedBefore(DateTime time)
		{
			return Data.LastRefreshed < time;
		}
	}
}
