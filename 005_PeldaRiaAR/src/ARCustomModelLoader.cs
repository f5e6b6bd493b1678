/*
 * Loads single-GameObject models from asset bundles on demand and caches them per file path,
 * offering calls that await the load, poll it or unload it. Each path maps to one Item whose
 * SemaphoreSlim serializes loading and unloading for that path, while the dictionary lock guards
 * only lookup and insertion. A load moves the Item from NotStarted to InProgress and then to
 * Succeed or Failed. Unloading drops the model and bundle and returns the Item to NotStarted, so a
 * later request loads it again. The binary-chunk option bypasses asset bundles and reads the chunk
 * format synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using UnityEngine;
using NLog;
using PeldaRia.AR.Utils;
using PeldaRia.Logging;

namespace PeldaRia.AR
{
    [PublicAPI]
    public static class ARCustomModelLoader
    {
        private static ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Keyed by file path; entries stay after unloading and are removed only by
        /// UnloadAllAndClearAsync.
        /// </summary>
        private static readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

        [PublicAPI]
        public static async Task<GameObject> GetModelAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            var item = GetOrCreateItem(path);

            if (item.Model != null)
                return item.Model;

            // If the path already failed, LoadModelAsync returns at once and this yields null; a
            // load already running elsewhere is awaited through the semaphore.
            await LoadModelAsync(item);

            return item.Model;
        }

        [PublicAPI]
        public static GameObject GetOrLoadModel(string path, out bool failed, bool binaryChunk = false)
        {
            if (string.IsNullOrEmpty(path))
            {
                failed = true;
                return null;
            }

            var item = GetOrCreateItem(path);
            if (item.Model != null)
            {
                failed = false;
                return item.Model;
            }

            // Chunk files are read synchronously without taking the semaphore, and Status becomes
            // Succeed whatever LoadChunk returns, including null.
            if (binaryChunk)
            {
                item.Model = ARChunkFormater.LoadChunk(path);
                item.Status = LoadingStatus.Succeed;
                failed = false;
                return item.Model;
            }

            if (item.Status == LoadingStatus.Failed)
            {
                failed = true;
                return null;
            }

            // Starts the load without awaiting it, so callers keep polling and get null with
            // failed set to false while the Item is InProgress.
            if (item.Status == LoadingStatus.NotStarted)
                LoadModelAsync(item);

            failed = false;
            return null;
        }

        [PublicAPI]
        public static GameObject GetModel(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            lock (items)
                return items.GetValueOrDefault(path)?.Model;
        }

        [PublicAPI]
        public static async Task UnloadAsync(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            Item item;
            lock (items)
                item = items.GetValueOrDefault(path);

            if (item == null)
                return;

            // Waiting on the Item's semaphore keeps the unload from running in the middle of
            // LoadModelAsync for the same path.
            await item.Semaphore.WaitAsync();
            try
            {
                item.Model = null;
                if (item.AssetBundle != null)
                {
                    // Unload(true) also destroys the objects loaded from the bundle.
                    item.AssetBundle.Unload(true);
                    item.AssetBundle = null;
                }

                item.Status = LoadingStatus.NotStarted;
            }
            finally
            {
                item.Semaphore.Release();
            }
        }

        [PublicAPI]
        public static async Task UnloadAsync(IEnumerable<string> paths)
        {
            await Task.WhenAll(paths.Select(x => UnloadAsync(x)));
        }

        [PublicAPI]
        public static async Task UnloadAllAndClearAsync()
        {
            List<string> allPaths;
            lock (items)
            {
                allPaths = new List<string>(items.Keys);
            }

            await UnloadAsync(allPaths);
            lock (items)
                items.Clear();
        }

        private static Item GetOrCreateItem(string path)
        {
            Item item;
            lock (items)
            {
                item = items.GetValueOrDefault(path);
                if (item == null)
                {
                    item = new Item(path);
                    items[path] = item;
                }
            }

            return item;
        }

        private static async Task LoadModelAsync(Item item)
        {
            await item.Semaphore.WaitAsync();
            try
            {
                // Rechecked after acquiring the semaphore, since a caller that waited here may
                // find the model already loaded or the load already failed.
                if (item.Model != null)
                    return;

                if (item.Status != LoadingStatus.NotStarted)
                    return;

                item.Status = LoadingStatus.InProgress;

                if (item.AssetBundle == null)
                {
                    item.AssetBundle =
                        await AssetBundleUtils.LoadAssetBundleAsync(item.FilePath);

                    if (item.AssetBundle == null)
                    {
                        item.Status = LoadingStatus.Failed;
                        Log.Error("Failed load custom model asset bundle {FilePath}", item.FilePath);
                        return;
                    }
                }

                var assets = await AssetBundleUtils.LoadAllAssetsAsync(item.AssetBundle);
                // The bundle must contain exactly one asset, and it must be a game object.
                if (assets == null || assets.Length != 1 || !(assets[0] is GameObject))
                {
                    item.AssetBundle.Unload(true);
                    item.AssetBundle = null;
                    item.Status = LoadingStatus.Failed;
                    Log.Error("Failed load custom model asset from asset bundle {FilePath}", item.FilePath);
                    return;
                }

                item.Status = LoadingStatus.Succeed;

                // Unload(false) releases the bundle but keeps the loaded GameObject usable.
                item.AssetBundle.Unload(false);
                item.AssetBundle = null;
                item.Model = assets[0] as GameObject;
            }
            finally
            {
                item.Semaphore.Release();
            }
        }

        private enum LoadingStatus
        {
            NotStarted,
            InProgress,
            Succeed,
            Failed
        }

        private class Item
        {
            public string FilePath;
            public LoadingStatus Status;
            public AssetBundle AssetBundle;
            public GameObject Model;
            /// <summary>
            /// A count of one makes it an async mutex for each path.
            /// </summary>
            public readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1);

            public Item(string filePath)
            {
                FilePath = filePath;
                Status = LoadingStatus.NotStarted;
            }
        }
    }
}
