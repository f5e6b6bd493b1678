using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Avatar;
using PeldaRia.AR.Utils;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.Backend.AR.Avatar
{
    /// <summary>
    /// Download, dependency-load and prefab-load calls all share one semaphore, so together they
    /// never run more than maxParallelDownloads at once.
    /// </summary>
    public class AssetInstanceManagerHelper
    {
        /// <summary>
        ///     <see cref="Logger"/>
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        ///     Asset manager used for retrieving and downloading garage assets
        /// </summary>
        private readonly IAvatarAssetManager avatarAssetManager;

        /// <summary>
        ///     Semaphore for limiting number of parallel downloads
        /// </summary>
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        ///     <see cref="AssetInstanceManagerHelper"/>
        /// </summary>
        /// <param name="avatarAssetManager"><see cref="avatarAssetManager"/></param>
        /// <param name="maxParallelDownloads">Maximum number of parallel downloads.</param>
        public AssetInstanceManagerHelper(IAvatarAssetManager avatarAssetManager, int maxParallelDownloads)
        {
            this.avatarAssetManager = avatarAssetManager;
            // Zero is accepted by SemaphoreSlim, but then every call waits until its token is
            // cancelled. A negative count throws here.
            semaphore = new SemaphoreSlim(maxParallelDownloads);
        }

        /// <summary>
        ///     Get bundle for bundlePath asynchronously.
        /// </summary>
        /// <param name="assetId">AssetId for the asset to retrieve</param>
        /// <param name="ct">Cancellation</param>
        public async Task<string> DownloadAssetBundleAsync(string assetId, CancellationToken ct)
        {
            // The slot is taken before the try block. If the wait is cancelled, the finally block
            // does not release a slot that was never acquired.
            await semaphore.WaitAsync(ct);

            try
            {
                var bundlePath = await avatarAssetManager.GetAssetBundleAsync(assetId, ct);
                // The manager call may complete even after cancellation, so the token is checked
                // again before the returned path is used.
                ct.ThrowIfCancellationRequested();

                // A null, empty or missing path becomes InvalidOperationException instead of
                // failing later inside the bundle loader.
                CheckFile(bundlePath);
                return bundlePath;
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        ///     Load all objects from the bundle
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<(UnityEngine.Object[], AssetBundle)> RequestDependencyBundleLoad(
            string assetId, CancellationToken ct)
        {
            await semaphore.WaitAsync(ct);

            // Bundles are matched by name equal to assetId. A match is reused instead of loading
            // the file again, and the warning shows the caller's own cache did not have it.
            var bundle = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(b => b.name == assetId);
            var foundLoaded = bundle != null;
            if (bundle != null)
            {
                Log.Warn(
                    "[DEPENDENCY REQUEST] Dependency asset {AssetId} is part of loaded asset bundles, "
                    + "but not cached as loaded dependency!",
                    assetId);
            }

            try
            {
                if (bundle == null)
                {
                    var bundlePath = await avatarAssetManager.GetAssetBundleAsync(assetId, ct);
                    ct.ThrowIfCancellationRequested();

                    CheckFile(bundlePath);

                    bundle = await AssetBundleUtils.LoadAssetBundleAsync(bundlePath);
                    // If cancellation arrives after a successful load, the throw goes to the catch
                    // block, which unloads the bundle that was just loaded.
                    ct.ThrowIfCancellationRequested();

                    if (bundle == null)
                        throw new InvalidOperationException("Asset bundle file failed to load");
                }

                var objects = bundle.LoadAllAssets();
                if (objects == null)
                    throw new ArgumentNullException("objects", "Failed to load objects from asset bundle");

                return (objects, bundle);
            }
            catch
            {
                // Unload(true) also destroys objects already loaded from the bundle, so only a
                // bundle loaded by this call is unloaded, not one found already loaded.
                if (bundle != null && !foundLoaded)
                {
                    bundle.Unload(true);
                }

                throw;
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        ///     Load prefab from the bundle
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<(GameObject, AssetBundle)> RequestPrefabBundleLoad(string assetId, CancellationToken ct)
        {
            await semaphore.WaitAsync(ct);

            // This uses the same lookup as the dependency path, so a loaded bundle whose name
            // equals assetId is reused.
            var bundle = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(b => b.name == assetId);
            var foundLoaded = bundle != null;
            if (bundle != null)
            {
                Log.Warn(
                    "[PREFAB REQUEST] Dependency asset {AssetId} is part of loaded asset bundles, "
                    + "but not cached as loaded dependency!",
                    assetId);
            }

            try
            {
                if (bundle == null)
                {
                    var bundlePath = await avatarAssetManager.GetAssetBundleAsync(assetId, ct);
                    ct.ThrowIfCancellationRequested();

                    CheckFile(bundlePath);

                    bundle = await AssetBundleUtils.LoadAssetBundleAsync(bundlePath);
                    // Cancellation after the load goes through the catch block below, so the
                    // bundle does not stay loaded.
                    ct.ThrowIfCancellationRequested();

                    if (bundle == null)
                        throw new InvalidOperationException("Asset bundle file failed to load");
                }

                // The prefab inside the bundle must be named exactly assetId, otherwise this call
                // fails and a bundle loaded by this call is unloaded.
                var prefab = bundle.LoadAsset<GameObject>(assetId);
                if (prefab == null)
                    throw new ArgumentNullException("prefab", "Failed to load prefab from asset bundle");

                return (prefab, bundle);
            }
            catch
            {
                if (bundle != null && !foundLoaded)
                {
                    bundle.Unload(true);
                }

                throw;
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Turns a failed download into InvalidOperationException, with separate messages for a
        /// null or empty name and for a path that does not exist.
        /// </summary>
        private void CheckFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new InvalidOperationException("Asset bundle file was not downloaded (null filename)");
            }

            if (!File.Exists(fileName))
            {
                throw new InvalidOperationException("Asset bundle file was not downloaded (no file)");
            }
        }
    }
}
