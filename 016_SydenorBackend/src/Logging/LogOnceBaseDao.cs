/*
 * Persists a set of integer hashes as a JSON array under a storage key that each subclass
 * supplies, so the log-once sets outlive the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Logging
{
    public abstract class LogOnceBaseDao : BaseDao
    {
        protected abstract string GetKey();

        public HashSet<int> Load()
        {
            var hashes = storage.LoadJson<int[]>(GetKey());
            // A null load result becomes an empty set, so Load never returns null.
            return hashes != null ? new HashSet<int>(hashes) : new HashSet<int>();
        }

        public void Save(HashSet<int> set)
        {
            if (set == null)
                throw new ArgumentNullException(nameof(set));
            storage.SaveJson(GetKey(), set.ToArray());
        }
    }
}
