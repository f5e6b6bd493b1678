/*
 * Persists a single VersionUpdateInfo record as JSON under one fixed storage key, and load, save
 * and delete all address that same key.
 */
using System;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Updater
{
    public class VersionUpdateInfoDao : BaseDao
    {
        public VersionUpdateInfoDao(IStorageManager storageManager = null) : base(storageManager)
        {
        }

        public VersionUpdateInfo Load()
        {
            string key = GetCdnVersionDataKey();
            var data = storage.LoadJson<VersionUpdateInfo>(key);
            return data;
        }

        public void Save(VersionUpdateInfo versionInfo)
        {
            // Null is rejected so that a null record is never written under the key.
            if (versionInfo == null)
            {
                throw new ArgumentNullException(nameof(versionInfo));
            }

            storage.SaveJson(GetCdnVersionDataKey(), versionInfo);
        }

        /// <summary>
        /// Deletes only this DAO's key, leaving other stored data in place.
        /// </summary>
        public override void RemoveAll()
        {
            storage.Delete(GetCdnVersionDataKey());
        }

        private static string GetCdnVersionDataKey() => StorageManager.CreateKey("version", "updateInfo");
    }
}
