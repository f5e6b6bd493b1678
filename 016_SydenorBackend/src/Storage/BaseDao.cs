/*
 * Shared base for storage data-access objects. Each one gets an IStorageManager, either passed in
 * or resolved from the IoC container. It can also check that a loaded record belongs to the
 * expected Firebase user. BaseData carries the id and owner uid that this check compares.
 */
using Caliburn.Micro;
using Sydenor.Backend.Common.Interfaces;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Storage
{
    public abstract class BaseDao
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        protected readonly IStorageManager storage;

        protected BaseDao(IStorageManager storage = null)
        {
            this.storage = storage ?? IoC.Get<IStorageManager>();
        }

        public abstract void RemoveAll();

        /// <summary>
        /// Returns true for a null record or for a matching uid. On a mismatch it logs the error
        /// and hands the key to storage.MoveError, so a false result means the entry has already
        /// been dealt with and the caller should drop the record.
        /// </summary>
        protected bool CheckFirebaseUid(BaseData data, string firebaseUid, string key)
        {
            if (data == null
                || data.FirebaseUid == firebaseUid)
            {
                return true;
            }

            Log.Error("Wrong FirebaseUid ({WrongKey}), key: {Key}", data.FirebaseUid, key);
            storage.MoveError(key);
            return false;
        }
    }

    public class BaseData : IWithId
    {
        public int Id { get; set; }
        public string FirebaseUid { get; set; }
    }
}
