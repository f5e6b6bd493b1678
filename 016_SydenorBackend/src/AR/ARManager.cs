/*
 * Downloads and caches augmented-reality assets for routes: the route's AR file, panorama
 * textures, 3D models and chunk segments, each kept in its own FileUrlCache under the large data
 * directory. Init loads the four caches from disk. GetARFileAsync fetches a route's AR file, and
 * LoadARData parses it and then downloads its panoramas and its models. Panorama URLs are
 * rewritten to local paths, and model paths are stored in a dictionary that GetCustomModelFilePath
 * reads. A single asset that fails is logged and dropped, while cancellation is checked after each
 * stage.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Http;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Http.Core;
using PeldaRia.AR;
using PeldaRia.Configurations;
using PeldaRia.Common;
using PeldaRia.Logging;

namespace Sydenor.Backend.AR
{
	[UsedImplicitly]
	public class ARManager : ICachedData
	{
		/// <summary>
		/// Capacity limits passed to DeleteByCapacity; for each asset kind the desktop limit is
		/// four times the mobile one (40 vs 10, 200 vs 50, 2000 vs 500).
		/// </summary>
		private const int MaxPanoramaCachedFilesDesktop = 40;
		private const int MaxPanoramaCachedFilesMobile = 10;
		private const int MaxARModelsCachedFilesDesktop = 200;
		private const int MaxARModelsCachedFilesMobile = 50;
		private const int MaxChunkSegmentsCachedFilesDesktop = 2000;
		private const int MaxChunkSegmentsFilesMobile = 500;
		
		/// <summary>
		/// Holds route AR files keyed by route id, so it has no capacity limit and
		/// ClearCacheByCapacity never trims it.
		/// </summary>
		private readonly FileUrlCache cache;
		private readonly FileUrlCache cacheModels;
		private readonly FileUrlCache cachePanoramas;
		private readonly FileUrlCache cacheChunks;

		private readonly IBuildConfig buildConfig;
		
		/// <summary>
		/// Maps a platform-suffixed model URL to its local file path. LoadModels fills it, so
		/// lookups through GetCustomModelFilePath must pass the suffixed URL.
		/// </summary>
		private readonly Dictionary<string, string> loadedCustomModels = new Dictionary<string, string>();

		private bool Debug => AppConfig.Debug.DebugARManager && Log.IsDebugEnabled;

		private static string DataDir => AppConfig.Storage.LargeDataDir; 

		private int ARModelsCachedFilesCount => Platform.IsDesktop ? MaxARModelsCachedFilesDesktop : MaxARModelsCachedFilesMobile;
		private int ARPanoramaCachedFilesCount => Platform.IsDesktop ? MaxPanoramaCachedFilesDesktop : MaxPanoramaCachedFilesMobile;
		private int ARChunkSegmentsCachedFilesCount => Platform.IsDesktop ? MaxChunkSegmentsCachedFilesDesktop : MaxChunkSegmentsFilesMobile;
		
		public ARManager(IBuildConfig buildConfig)
		{
			this.buildConfig = buildConfig ?? throw new ArgumentNullException(nameof(buildConfig));
			var arDir = Path.Combine(DataDir, "ar");
			// Route files and panoramas use a one-day first span and models and chunks use ten
			// days, while all four caches share the 180-day second span.
			cache = new FileUrlCache(arDir, TimeSpan.FromDays(1d), TimeSpan.FromDays(180d), null);
			
			var panoramaDir = Path.Combine(DataDir, "pano");
			cachePanoramas = new FileUrlCache(panoramaDir, TimeSpan.FromDays(1d), TimeSpan.FromDays(180d), null);
			
			var modelDir = Path.Combine(DataDir, "models");
			cacheModels = new FileUrlCache(modelDir, TimeSpan.FromDays(10d), TimeSpan.FromDays(180d), null);
	
			var chunksDir = Path.Combine(DataDir, "chunks");
			cacheChunks = new FileUrlCache(chunksDir, TimeSpan.FromDays(10d), TimeSpan.FromDays(180d), null);
		}

		private static readonly ILogger Log = SydenorLogger.GetLogger();

		public void ClearCacheByCapacity()
		{
			cacheModels.DeleteByCapacity(ARModelsCachedFilesCount);
			cachePanoramas.DeleteByCapacity(ARPanoramaCachedFilesCount);
			cacheChunks.DeleteByCapacity(ARChunkSegmentsCachedFilesCount);
		}

		/// <summary>
		/// Empties the route, model and panorama caches; the chunk cache and loadedCustomModels are
		/// left as they are.
		/// </summary>
		public void ClearCachedData()
		{
			cache.ClearAll();
			cacheModels.ClearAll();
			cachePanoramas.ClearAll();
		}

		public void Init()
		{
			cache.Load();
			cacheModels.Load();
			cachePanoramas.Load();
			cacheChunks.Load();
		}

		public string GetCustomModelFilePath(string modelUrl)
		{
			if (string.IsNullOrEmpty(modelUrl))
				return null;

			// On a miss TryGetValue leaves modelFilePath null, so an unknown URL returns null.
			loadedCustomModels.TryGetValue(modelUrl, out var modelFilePath);

			return modelFilePath;
		}

		public async Task<string> GetARFileAsync(RouteDetail route, bool isRouteCreatorPreview, CancellationToken token = default)
		{
			var url = route.ArProperties.ArFileUrl;
			if (string.IsNullOrEmpty(url))
				return null;

			// In creator preview the URL is a local file path; it bypasses the cache and throws
			// when the file is missing.
			if (isRouteCreatorPreview)
			{
				if (!File.Exists(url))
				{
					throw new Exception("Route creator preview AR file not found.");
				}
				return url;
			}
			
			// The key is the route id as text, e.g. 42 becomes "42", the same form RemoveArFile
			// uses to evict it.
			var key = route.Id.ToString();
			var filePath = await cache.GetRefreshedAsync(key, url, QueueId.Models, token);
			if (!File.Exists(filePath))
				return null;

			return filePath;
		}

		public void RemoveArFile(int routeId)
		{
			var key = routeId.ToString();
			cache.Remove(key);
		}

		public void TryUpdateTo_0_12_3()
		{
			cacheModels.TryUpdateTo_0_12_3();
			cachePanoramas.TryUpdateTo_0_12_3();
			cache.TryUpdateTo_0_12_3();
		}

		public async Task<ARData> LoadARData(string path, CancellationToken token)
		{
			if (path == null)
				throw new NullReferenceException(nameof(path));

			if (Debug)
				Log.Info("Loading AR file");

			ARData arData = null;
			Exception arDataEx = null;
			
			// Parsing runs on the thread pool. Its exception is captured and rethrown only after
			// the cancellation check, so a cancelled load reports cancellation even when parsing
			// also failed.
			await Task.Run(() =>
			{
				try
				{
					arData = ARData.LoadFromFile(path);
				}
				catch (Exception ex)
				{
					arDataEx = ex;
				}

			});
			
			token.ThrowIfCancellationRequested();

			if (arDataEx != null)
				throw arDataEx;
			
			// A null parse result skips all downloads.
			if (arData == null)
				return null;
			
			if (Debug)
				Log.Info("Loading panoramas");

			await LoadPanoramas(arData, token);
			
			token.ThrowIfCancellationRequested();
			
			if (Debug)
				Log.Info("Loading AR models");

			await LoadModels(arData, token);
			
			token.ThrowIfCancellationRequested();

			return arData;
		}

		private async Task LoadPanoramas(ARData arData, CancellationToken token)
		{
			if (arData == null)
				throw new NullReferenceException(nameof(arData));

			if (arData.Panoramas == null || arData.Panoramas.Length == 0)
				return;

			// Only panoramas that produce a local file are kept, and failed or cancelled ones are
			// dropped from arData.Panoramas. Entries are added as downloads finish, so the final
			// order can differ from the input order.
			var loadedPanoramas = new List<ARPanoramaData>();

			var loadedSum = 0;

			await Task.WhenAll(arData.Panoramas.Select(async (panorama) =>
			{
				try
				{
					if (Debug)
						Log.Info("Started download task for panorama: {Url}", panorama.url);

					var filePath = await GetPanoramaTextureFileAsync(panorama, token);
					token.ThrowIfCancellationRequested();

					if (!string.IsNullOrEmpty(filePath))
					{
						panorama.url = filePath;
						loadedPanoramas.Add(panorama);
					}
					else
					{
						Log.Warn("downloading of pano {Url} has failed", panorama.url);
					}
				}
				catch (OperationCanceledException)
				{
					if (Debug)
						Log.Info("GetPanoramaTextureFileAsync cancelled, model: " + panorama.url + ".");
				}
				catch (Exception ex)
				{
					Log.Warn("GetPanoramaTextureFileAsync error: " + ex.Message + ", model: " + panorama.url);
				}
				finally
				{
					// Runs for every panorama, including failures, so the progress count always
					// reaches the total.
					loadedSum++;
					if (Debug)
						Log.Info("Panoramas loaded: {LoadedCount} / {TotalCount}", loadedSum, arData.Panoramas.Length);
				}
			}));

			token.ThrowIfCancellationRequested();

			arData.Panoramas = loadedPanoramas.ToArray();
		}

		public async Task<string> GetPanoramaTextureFileAsync(ARPanoramaData panoData, CancellationToken token)
		{
			if (string.IsNullOrEmpty(panoData.url))
				return null;

			// The download URL gets "_" plus the lower-case platform name appended, e.g. "p1"
			// becomes "p1_<platform>". The key hashes the unsuffixed URL, and its "pano" prefix
			// keeps it apart from other key kinds.
			var preparedUrl = panoData.url + "_" + PlatformMethods.GetPlatform().ToLowerInvariant();
			var key = $"pano{panoData.url.GetHashCode()}";
			var filePath = await cachePanoramas.GetRefreshedAsync(key, preparedUrl, QueueId.Panoramas, token);
			token.ThrowIfCancellationRequested();

			// File.Exists returns false for null, so a missing cache result also yields null.
			if (!File.Exists(filePath))
				return null;

			return filePath;
		}
		
		public async Task<string> GetChunkSegmentFileAsync(string chunkUrl, CancellationToken token)
		{
			if (string.IsNullOrEmpty(chunkUrl))
				return null;

			// Chunk segments share the Models download queue but use their own cache and a "chunk"
			// key prefix.
			var key = $"chunk{chunkUrl.GetHashCode()}";
			var filePath = await cacheChunks.GetRefreshedAsync(key, chunkUrl, QueueId.Models, token);
			token.ThrowIfCancellationRequested();
			
			if (!File.Exists(filePath))
				return null;

			return filePath;
		}

		private async Task LoadModels(ARData arData, CancellationToken token)
		{
			if (arData == null)
				throw new NullReferenceException(nameof(arData));

			if (arData.Objects == null || arData.Objects.Length == 0)
				return;

			var downloadResults = new Dictionary<string, string>();
			
			var modelsToDownload = new List<ARObjectData>();
			
			foreach (var arModel in arData.Objects)
			{
				// Objects without a CustomUrl are never downloaded, and chunk segments in AR data
				// version 2 and above are skipped before their URL is changed.
				if (string.IsNullOrEmpty(arModel.CustomUrl))
					continue;
				
				//	skip downloading chunk segments for ar data v2 and higher 
				if (arModel.IsChunkSegment() && arData.Version > 1)
					continue;

				// The suffix is written back into the object, so each object sharing a URL ends up
				// with the same suffixed URL, even when later duplicates are skipped. Version-1
				// chunk segments are suffixed here but neither downloaded nor recorded.
				arModel.CustomUrl = arModel.CustomUrl + "_" + PlatformMethods.GetPlatform().ToLowerInvariant();
				
				if (downloadResults.ContainsKey(arModel.CustomUrl))
					continue;

				if (!arModel.IsChunkSegment())
				{
					modelsToDownload.Add(arModel);
					// A null entry marks the URL as queued, so later duplicates are skipped and
					// each distinct URL is downloaded only once.
					downloadResults[arModel.CustomUrl] = null;
				}
			}

			var loadedSum = 0;

			await Task.WhenAll(modelsToDownload.Select(async (arModel) =>
			{
				try
				{
					if (Debug)
						Log.Info("Started download task for: {Url}", arModel.CustomUrl);

					var modelFilePath = await GetModelFileAsync(arModel.CustomUrl, token);
					// An empty or null path here means the download failed, and the merge below
					// treats it that way.
					downloadResults[arModel.CustomUrl] = modelFilePath;
					
					token.ThrowIfCancellationRequested();

					if (string.IsNullOrEmpty(modelFilePath))
						Log.Warn("download model {Url} has failed", arModel.CustomUrl);
				}
				catch (OperationCanceledException)
				{
					if (Debug)
						Log.Info("GetModelFileAsync cancelled, model: " + arModel.CustomUrl + ".");
				}
				catch (Exception ex)
				{
					Log.Warn("GetModelFileAsync error: " + ex.Message + ", model: " + arModel.CustomUrl);
				}
				finally
				{
					loadedSum++;
					if (Debug)
						Log.Info("Models loaded: {LoadedCount} / {TotalCount}", loadedSum, modelsToDownload.Count);
				}
			}));

			// If cancelled, the method throws here before the merge, so loadedCustomModels keeps
			// its previous contents.
			token.ThrowIfCancellationRequested();

            // Successful URLs overwrite their entries, while failed ones are removed, so an
            // earlier path for a URL that now fails does not survive.
            foreach (var modelKey in downloadResults.Keys)
            {
	            var modelFilePath = downloadResults[modelKey];
				if (string.IsNullOrEmpty(modelFilePath))
				{
					loadedCustomModels.Remove(modelKey);
					continue;	
				}

				loadedCustomModels[modelKey] = modelFilePath;
            }
		}

		private async Task<string> GetModelFileAsync(string modelUrl, CancellationToken token)
		{
			if (string.IsNullOrEmpty(modelUrl))
				return null;

			// Unlike panoramas, the key hashes the already suffixed URL.
			var key = $"model{modelUrl.GetHashCode()}";
			var filePath = await cacheModels.GetRefreshedAsync(key, modelUrl, QueueId.Models, token);
			token.ThrowIfCancellationRequested();
			
			if (!File.Exists(filePath))
				return null;

			return filePath;
		}
	}
}
