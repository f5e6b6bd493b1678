/*
 * Stores the bike device set under one fixed key shared by all users, through the base DAO and the
 * storage manager.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend
{
    namespace DeviceSet
    {
        [UsedImplicitly]
        public class GlobalDeviceSetsDao : BaseDeviceSetsDao
        {
            public GlobalDeviceSetsDao(IStorageManager storage = null) : base(storage)
            {
            }

            protected override string GetBikeKey()
            {
                return StorageManager.CreateKey("global-bike");
            }
        }
    }
}
