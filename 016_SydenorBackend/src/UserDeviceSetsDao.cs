/*
 * Stores the bike device set under a key built from the user's firebaseUid, so each user keeps a
 * separate set; the identifier is kept unchanged from construction.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend
{
    namespace DeviceSet
    {
        public class UserDeviceSetsDao : BaseDeviceSetsDao
        {
            private readonly string firebaseUid;

            public UserDeviceSetsDao([NotNull] string firebaseUid, IStorageManager storage = null) : base(storage)
            {
                this.firebaseUid = firebaseUid;
            }

            protected override string GetBikeKey()
            {
                return StorageManager.CreateUserKey(firebaseUid, "bike");
            }
        }
    }
}
