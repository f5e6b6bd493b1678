/*
 * Persists app settings as one JSON entry under the "settings" key, using the storage inherited
 * from BaseDao.
 */
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Settings
{
    public class AppSettingsDao : BaseDao
    {
        private const string storageKey = "settings";

        public AppSettingsDao() : base(null)
        {
        }

        public AppSettingsData Load() => storage.LoadJson<AppSettingsData>(storageKey);

        public void Save(AppSettingsData settings) => storage.SaveJson(storageKey, settings);

        public override void RemoveAll() => storage.Delete(storageKey);
    }
}
