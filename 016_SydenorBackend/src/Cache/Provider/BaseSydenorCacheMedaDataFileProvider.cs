/*
 * Item-metadata store that keeps its base class's in-memory list and mirrors it to a JSON file.
 * Init reads the file named by source, and if reading fails it starts empty and tries to rewrite
 * the file. Each add, delete or invalidate that the base reports as a change calls the subclass's
 * SaveOrUpdateFile. SaveOrUpdateFileInternal then writes a given list to the current path, as the
 * heavy-load subclass does through its pipeline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Cache.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class BaseSydenorCacheMedaDataFileProvider : SydenorCacheMetaDataMemoryProvider
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Set by the constructor and replaced by Init; every later read and write uses the current
        /// value.
        /// </summary>
        private string filePath;

        protected BaseSydenorCacheMedaDataFileProvider(string source, List<ISydenorCacheItem> initItems) : base(initItems)
        {
            filePath = source;
        }

        public override List<ISydenorCacheItem> Init(string source)
        {
            if (Debug)
            {
                Log.Debug("Try to init from source {Source}", source);
            }
            this.filePath = source;
            try
            {
                this.Items = this.GetCachedItems();
            }
            catch (Exception e)
            {
                // Any read or parse failure leaves the cache empty. The empty list is then written
                // back so the next start reads a valid file; if that write fails too, only a
                // warning is logged.
                Log.Warn(e, "Cannot load metadata cache file");
                this.Items = new List<ISydenorCacheItem>();
                try
                {
                    this.SaveOrUpdateFile();
                }
                catch (Exception e2)
                {
                    Log.Warn(e2, "Cannot saved fixed metadata cache file");
                }
            }
            // Returns a new list, so callers changing it do not change Items.
            return Items.ToList();
        }

        /// <summary>
        /// Completes at once here; subclasses that queue their writes override it so callers can
        /// wait for pending saves.
        /// </summary>
        public virtual Task WaitingForDone()
        {
            return Task.CompletedTask;
        }

        protected override bool AddOrUpdateInternal(IEnumerable<ISydenorCacheItem> itemsToAdd)
        {
            // The file is written only when the base reports a change, so a no-op add leaves the
            // disk untouched.
            if (base.AddOrUpdateInternal(itemsToAdd))
            {
                this.SaveOrUpdateFile();
                return true;
            }
            return false;
        }

        protected override int DeleteInternal(IEnumerable<ISydenorCacheItem> itemsToDelete)
        {
            var res = base.DeleteInternal(itemsToDelete);
            // DeleteInternal returns a count, and zero deletions skip the write.
            if (res > 0)
            {
                this.SaveOrUpdateFile();
            }

            return res;
        }

        protected override bool DeleteItemsInvalidateOthersInternal(IEnumerable<ISydenorCacheItem> itemsToDelete)
        {
            if (base.DeleteItemsInvalidateOthersInternal(itemsToDelete))
            {
                this.SaveOrUpdateFile();
                return true;
            }
            return false;
        }

        protected override bool InvalidateItemsInternal(IEnumerable<ISydenorCacheItem> items)
        {
            if (base.InvalidateItemsInternal(items))
            {
                this.SaveOrUpdateFile();
                return true;
            }

            return false;
        }

        protected void SaveOrUpdateFileInternal(List<ISydenorCacheItem> data)
        {
            if (Debug)
            {
                Log.Debug("Try to save items {ItemsCount} into the file: {FilePath}", Items?.Count ?? 0, filePath);
            }

            // File.Create truncates or creates the file, so each save writes the whole list. The
            // data argument is serialized, while the debug lines count Items, which can differ
            // when an older snapshot is saved later.
            using (var openStream = File.Create(this.filePath))
            {
                JsonSerializer.Serialize(openStream, data);

                if (Debug)
                {
                    Log.Debug("Items {ItemsCount} saved into the file: {FilePath}", Items?.Count ?? 0, filePath);
                }
            }
        }

        protected abstract void SaveOrUpdateFile();

        private List<ISydenorCacheItem> GetCachedItems()
        {
            if (Debug)
            {
                Log.Debug("Try to load items from file: {FilePath}", filePath);
            }

            var jsonData = FileUtils.ReadAllText(filePath);
            // Null or empty text yields an empty list without parsing.
            if (string.IsNullOrEmpty(jsonData))
            {
                return new List<ISydenorCacheItem>();
            }

            // Parsed as a list of the concrete SydenorCacheMetaDataItem, then cast element by
            // element to the interface list the base holds.
            var result = JsonUtils.ToObject<List<SydenorCacheMetaDataItem>>(jsonData);
            if (Debug)
            {
                Log.Debug("Items {ResultCount} loaded from file: {FilePath}", result.Count, filePath);
            }
            return result.Select(i => (ISydenorCacheItem)i).ToList();
        }
    }
}
