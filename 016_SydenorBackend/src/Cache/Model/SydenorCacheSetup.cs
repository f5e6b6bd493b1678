using System;
using System.Collections.Generic;
using System.IO;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Settings of one cache, filled by the cache builders and read by the resolver and the item
    /// providers.
    /// </summary>
    public class SydenorCacheSetup
    {
        private const string CacheDirName = "cache";

        public string Name { get; set; }

        /// <summary>
        /// The user the cache belongs to; null for data shared by all users.
        /// </summary>
        public string FirebaseUid { get; set; }

        public bool DependOnUser => !string.IsNullOrEmpty(FirebaseUid);

        public string[] ParentDirs { get; set; } = Array.Empty<string>();

        public bool Persist { get; set; }

        public bool HasHeavyLoad { get; set; }

        public bool InvalidateDataOnStartUp { get; set; }

        /// <summary>
        /// Restored items with a local file are checked against their recorded size.
        /// </summary>
        public bool CheckFileOnStart { get; set; } = true;

        /// <summary>
        /// 0 means no size limit.
        /// </summary>
        public long TotalSize { get; set; }

        public bool IsSizeLimited => TotalSize > 0;

        public TimeSpan DefaultItemLifeTime { get; set; } = TimeSpan.FromDays(30);

        public TimeSpan DefaultItemValidityTime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>
        /// Zero allows a forced refresh at any time.
        /// </summary>
        public TimeSpan ForceRefreshTimeLimit { get; set; } = TimeSpan.Zero;

        public TimeSpan ResolveItemTimeout { get; set; } = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Storage key of the cache, e.g. "users/{uid}/cache/{parents}/{name}" or "cache/{name}".
        /// </summary>
        public string GetCachePathRelative()
        {
            var parts = new List<object>();
            if (DependOnUser)
            {
                parts.Add("users");
                parts.Add(FirebaseUid);
            }

            parts.Add(CacheDirName);
            if (ParentDirs != null)
            {
                parts.AddRange(ParentDirs);
            }

            parts.Add(Name);
            return StorageManager.CreateKey(parts.ToArray());
        }

        /// <summary>
        /// The cache folder under the given data folder; the folder is created when missing.
        /// </summary>
        public string CreateCachePathAbsolute(string dataDir)
        {
            var path = Path.Combine(dataDir, GetCachePathRelative().Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
