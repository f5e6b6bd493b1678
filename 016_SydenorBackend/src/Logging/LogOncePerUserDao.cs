/*
 * Stores one user's log-once hashes under a key built from that user's uid, so each user's set is
 * kept apart; RemoveAll deletes only that user's entry.
 */
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Logging
{
    public class LogOncePerUserDao : LogOnceBaseDao
    {
        private readonly string firebaseUid;

        public LogOncePerUserDao(string firebaseUid)
        {
            this.firebaseUid = firebaseUid;
        }
        
        protected override string GetKey()
        {
            return StorageManager.CreateUserKey(firebaseUid, "log", "userLogOnce");
        }

        public override void RemoveAll()
        {
            storage.Delete(GetKey());
        }
    }
}
