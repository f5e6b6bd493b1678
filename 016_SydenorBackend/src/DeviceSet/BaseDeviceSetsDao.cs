/*
 * Loads, saves and deletes a single DeviceSetData JSON record in storage, under the key each
 * derived DAO supplies through GetBikeKey.
 */
using System;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.DeviceSet
{
    public abstract class BaseDeviceSetsDao : BaseDao, IDeviceSetsDao
    {
        protected BaseDeviceSetsDao(IStorageManager storage = null) : base(storage)
        {
        }

        public DeviceSetData Load()
        {
            return storage.LoadJson<DeviceSetData>(GetBikeKey());
        }

        public void Save(DeviceSetData deviceSets)
        {
            // Null is rejected before anything reaches storage.
            if (deviceSets == null)
                throw new ArgumentNullException(nameof(deviceSets));

            storage.SaveJson(GetBikeKey(), deviceSets);
        }

        public override void RemoveAll()
        {
            storage.Delete(GetBikeKey());
        }

        protected abstract string GetBikeKey();
    }
}
