/*
 * Keeps a directory of downloaded files, each stored under a caller-chosen key and tied to a URL,
 * plus a JSON index file that lists every entry's key, URL and download metadata. Callers get a
 * file path through GetOrCreate, which registers or updates the entry and schedules an index save.
 * The entry then downloads into that path when ShouldRefresh allows, either awaited or started in
 * the background. Load must run first: it rebuilds the in-memory map from the index, drops entries
 * whose file is missing, and then prunes old and stray files. Locking on the items dictionary
 * itself guards the map, and fileAccessLock guards the index file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Utils.IO;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;


namespace Sydenor.Backend.Http
{
	public class FileUrlCache
	{
		private const string ItemsFileName = "_cache.json";

		private readonly string dirPath;
		private readonly string itemsFilePath;
		/// <summary>
		/// Age after which an entry is due for refresh; it is passed to every item the cache
		/// creates.
		/// </summary>
		private readonly TimeSpan validTimeSpan;
		/// <summary>
		/// Time since the last refresh after which DeleteExpired removes an entry and its file.
		/// </summary>
		private readonly TimeSpan cleanDelay;
		private readonly RefreshCallbackAsync saveCallback;

		private readonly DownloaderRetryPolicy retryPolicy;

		private static bool Debug => Log.IsDebugEnabled;
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private readonly Dictionary<string, FileUrlCacheItem> items = new();
		private readonly object fileAccessLock = new();
		/// <summary>
		/// When false, an entry whose last download returned 404 is never refreshed again, not even
		/// by GetRefreshedAsync.
		/// </summary>
		public bool RefreshNotFound { get; set; } = true;

		public event EventHandler<FileUrlCacheEventArgs> ItemRefreshed;


		public FileUrlCache(string dirPath, TimeSpan validTimeSpan, TimeSpan cleanDelay, DownloaderRetryPolicy retryPolicy = null)
		{
			if (string.IsNullOrEmpty(dirPath)) throw new ArgumentNullException(nameof(dirPath));

			this.dirPath = dirPath;
			itemsFilePath = System.IO.Path.Combine(dirPath, ItemsFileName);
			this.validTimeSpan = validTimeSpan;
			this.cleanDelay = cleanDelay;
			// Every TriggerSave goes through this callback, which runs Save on a thread-pool task,
			// so the disk write happens off the calling thread.
			saveCallback = new(() => Task.Run(Save));
			this.retryPolicy = retryPolicy;
		}

		/// <summary>
		/// When ShouldRefresh passes, this awaits a forced download. Because it skips the timestamp
		/// check, every call downloads unless the entry is marked not-found and RefreshNotFound is
		/// off.
		/// </summary>
		public async Task<string> GetRefreshedAsync(string key, string url, QueueId queueId, CancellationToken token)
		{
			var item = GetOrCreate(key, url);

			if (ShouldRefresh(item, false))
			{
				await RefreshAsync(item, queueId, token, true);
			}

			return item.FilePath;
		}

		/// <summary>
		///  Returns cached file path and refreshes new file in background if needed.
		/// </summary>
		public string GetAndRefresh(string key, string url, QueueId queueId = QueueId.Models)
		{
			var item = GetOrCreate(key, url);

			if (ShouldRefresh(item, true))
			{
				// The download is started and not awaited. For a new entry the returned path may
				// not exist yet; ItemRefreshed reports when a download finishes.
				RefreshAsync(item, queueId, CancellationToken.None).AsyncCall(null, null, nameof(GetAndRefresh));
			}

			return item.FilePath;
		}

#region Client API

		public void Load()
		{
			FilesystemUtils.EnsureDirs(dirPath);

			List<FileUrlCacheItemData> itemsData;
			lock (fileAccessLock)
			{
				itemsData = FilesystemUtils.SimpleJsonLoad<List<FileUrlCacheItemData>>(itemsFilePath);
			}
			// On a null result the cache stays empty and no clean-up runs.
			if (itemsData == null) return;

			lock (items)
			{
				foreach (var data in itemsData)
				{
					if (string.IsNullOrEmpty(data.Key) || string.IsNullOrEmpty(data.Url)) continue;

					var item = new FileUrlCacheItem(dirPath, data, validTimeSpan, retryPolicy);
					// Entries whose file is gone are dropped. As a result DeleteUnused does not
					// keep their paths, and the next save removes them from the index.
					if (File.Exists(item.FilePath))
					{
						// Loaded items get the save hook here; items made by GetOrCreate get it in
						// their initializer.
						item.SaveAction = TriggerSave;
						items[data.Key] = item;
					}
				}
			}

			// Runs after the map is filled, so DeleteUnused compares the directory against the
			// loaded entries.
			CleanUp();
		}

		/// <summary>
		/// Deletes expired files and unused files from disk.
		/// </summary>
		public void CleanUp()
		{
			DeleteExpired();
			DeleteUnused();
		}

		/// <summary>
		/// One-time update of this cache to version 0.12.3: removes all cached files.
		/// </summary>
		public void TryUpdateTo_0_12_3()
		{
			ClearCacheFiles();
		}

		/// <summary>
		/// Paths are copied and the map is cleared under the lock, then the files are deleted
		/// outside it so disk I/O does not hold up other cache calls. No save is triggered here;
		/// ClearAll does that.
		/// </summary>
		private void ClearCacheFiles()
		{
			List<string> filePaths = new();

			lock (items)
			{
				filePaths.AddRange(items.Values.Select(i => i.FilePath));
				items.Clear();
			}

			int count = 0;
			foreach (var path in filePaths)
			{
				try
				{
					FileUtils.DeleteFile(path);
					count++;
				}
				catch (Exception e)
				{
					Log.Error(e, "{Name} error: {Message}", nameof(TryUpdateTo_0_12_3), e.StrictToString());
				}
			}

			if (count > 0 && Debug) Log.Debug("{CacheOperation} deleted {Count} files", nameof(ClearCacheFiles), count);
		}

		public void ClearAll()
		{
			// With the map already empty, DeleteUnused treats every file except the index and its
			// .tmp sibling as stray.
			ClearCacheFiles();
			DeleteUnused();
			TriggerSave();
		}
#endregion

		/// <summary>
		///  Returns true if refresh conditions are met - it's time to refresh.
		/// </summary>
		private bool ShouldRefresh(FileUrlCacheItem item, bool checkTimestamp)
		{
			// Not-found entries are skipped only while RefreshNotFound is off. Otherwise the age
			// check decides, or it is bypassed when checkTimestamp is false.
			if (item.NotFound && !RefreshNotFound) return false;
			return !checkTimestamp || item.ShouldRefresh(DateTime.UtcNow);
		}

#region Internals

		/// <summary>
		/// Keeps the capacity most recently refreshed entries and deletes the rest. For example, 5
		/// entries with capacity 3 are sorted newest first and the two oldest are deleted. A
		/// capacity of zero or less deletes all of them.
		/// </summary>
		public void DeleteByCapacity(int capacity)
		{
			List<FileUrlCacheItem> deleted = null;

			lock (items)
			{
				deleted = items.Values.OrderByDescending(x => x.Data.LastRefreshed).Skip(capacity).ToList();
			}

			if (deleted.Count > 0)
			{
				foreach (var item in deleted)
				{
					try
					{
						FileUtils.DeleteFile(item.FilePath);
					}
					catch (Exception e)
					{
						Log.Error(e, "{Name} error: Failed to delete file {FilePath}: {Message}", nameof(DeleteExpired), item.FilePath, e.StrictToString());
					}
				}

				RemoveAll(deleted.Select(i => i.Data.Key));
			}
		}

		/// <summary>
		/// Deletes files that have not been refreshed within the clean delay.
		/// </summary>
		private void DeleteExpired()
		{
			// For example, with a 90-day delay an entry last refreshed 91 days ago is deleted.
			// Entries never downloaded still have LastRefreshed at MinValue, so they qualify as
			// well.
			DateTime cleanTime = DateTime.UtcNow - cleanDelay;
			List<FileUrlCacheItem> toDelete = GetAll(i => i.LastRefreshedBefore(cleanTime));

			DeleteItemsInternal(toDelete);
		}

		public void Remove(string key)
		{
			if (string.IsNullOrEmpty(key)) return;

			List<FileUrlCacheItem> toDelete = GetAll(item => item.Data.Key == key);

			DeleteItemsInternal(toDelete);
		}

		private void DeleteItemsInternal(List<FileUrlCacheItem> toDelete)
		{
			if (toDelete == null || toDelete.Count == 0) return;

			foreach (var item in toDelete)
			{
				try
				{
					FileUtils.DeleteFile(item.FilePath);
				}
				catch (Exception e)
				{
					Log.Error(e, "Failed to delete file {FilePath}: {Message}", item.FilePath, e.StrictToString());
				}
			}

			// Keys are removed even when deleting the file threw, so a failed delete leaves a
			// stray file for a later DeleteUnused.
			RemoveAll(toDelete.Select(i => i.Data.Key));
		}

		/// <summary>
		/// Deletes files that do not exist in the current cache index.
		/// </summary>
		private void DeleteUnused()
		{
			HashSet<string> usedFiles;
			lock (items)
			{
				usedFiles = new HashSet<string>(items.Values.Select(i => i.FilePath));
			}

			// The index file and a .tmp sibling of it are exempt from deletion.
			usedFiles.Add(itemsFilePath);
			usedFiles.Add(itemsFilePath + ".tmp");

			int count = 0;
			// Only top-level files are listed, so subdirectories are left alone. The listed paths
			// are built from dirPath, matching FilePath values, which are combined from the same
			// dirPath.
			if (TryEnumerateDirectory(dirPath, out var files))
			{
				foreach (var file in files)
				{
					if (!usedFiles.Contains(file))
					{
						try
						{
							FileUtils.DeleteFile(file);
							count++;
						}
						catch (Exception e)
						{
							Log.Error(e, "{Name} error: failed to delete file {FileName}: {Message}",
								nameof(DeleteUnused), file, e.StrictToString());
						}
					}
				}
			}

			if (count > 0 && Debug) Log.Debug("{CacheOperation} deleted {Count} files", nameof(DeleteUnused), count);
		}

		/// <summary>
		/// Throws on an empty key or URL. An existing entry gets its URL overwritten, and every
		/// call schedules a save, even when nothing changed.
		/// </summary>
		private FileUrlCacheItem GetOrCreate(string key, string url)
		{
			if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
			if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));

			FileUrlCacheItem item;
			lock (items)
			{
				item = items.GetValueOrDefault(key);
				if (item == null)
				{
					item = new FileUrlCacheItem(dirPath, key, url, validTimeSpan, retryPolicy)
					{
						SaveAction = TriggerSave
					};
					items[key] = item;
				}
				else
				{
					item.Data.Url = url;
				}
			}

			TriggerSave();

			return item;
		}

		private List<FileUrlCacheItem> GetAll(Func<FileUrlCacheItem, bool> filter)
		{
			lock (items)
			{
				return items.Values.Where(filter).ToList();
			}
		}

		private void RemoveAll(IEnumerable<string> keys)
		{
			lock (items)
			{
				foreach (var key in keys)
				{
					var item = items.GetValueOrDefault(key);
					if (item != null)
					{
						// A refresh still running on this item will then schedule no save after
						// the item has left the map.
						item.SaveAction = null; // prevent save callback
						items.Remove(key);
					}
				}
			}

			TriggerSave(); // one save for all
		}

		private async Task RefreshAsync(FileUrlCacheItem item, QueueId queueId, CancellationToken token,
			bool forceRefresh = false)
		{
			bool refreshed = await item.RefreshAsync(queueId, token, forceRefresh);

			// Raised only when the item reports a completed download; handlers run on the thread
			// that finished the refresh.
			if (refreshed) ItemRefreshed?.Invoke(this, new FileUrlCacheEventArgs(item.Data.Url, item.FilePath));
		}

		private void TriggerSave()
		{
			saveCallback?.Invoke();
		}

		private void Save()
		{
			List<FileUrlCacheItemData> itemsData;
			lock (items)
			{
                // Sorting by key keeps the index file content stable between saves.
                itemsData = items.Values.Select(i => i.Data).OrderBy(d => d.Key).ToList();
			}

		    // The snapshot is taken under the map lock and written under the file lock, so Load
		    // and Save never read and write the index at the same time.
		    lock (fileAccessLock)
		    {
                FilesystemUtils.SimpleJsonSave(itemsFilePath, itemsData);
            }
		}

		private static bool TryEnumerateDirectory(string path, out IEnumerable<string> files)
		{
			try
			{
				files = Directory.EnumerateFiles(path);
				return true;
			}
			catch (Exception e)
			{
				Log.Warn(e, "{Name} failed: {Message}", nameof(TryEnumerateDirectory), e.StrictToString());
				files = null;
				return false;
			}
		}

#endregion
	}
}
