using System;

namespace Sydenor.Backend.Cache.Model
{
    /// <summary>
    /// Common base of cache keys: two keys are equal when their Key texts are equal; the
    /// serialization text is what the metadata stores to rebuild the key after a restart.
    /// </summary>
    public abstract class BaseSydenorCacheKey : ISydenorCacheKey
    {
        public virtual string SerializationData { get; protected set; }

        public abstract string Key { get; protected set; }

        public virtual bool HasValue => !string.IsNullOrEmpty(Key);

        public virtual void Init(string serializationData)
        {
            SerializationData = serializationData;
        }

        public bool Equals(ISydenorCacheKey other)
        {
            return other != null && other.GetType() == GetType() && string.Equals(Key, other.Key, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => obj is ISydenorCacheKey other && Equals(other);

        public override int GetHashCode() => Key?.GetHashCode() ?? 0;

        public override string ToString() => Key;
    }
}
