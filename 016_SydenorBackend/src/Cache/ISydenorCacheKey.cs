/*
 * Equatable cache key that is rebuilt from serialized text through Init.
 */
using System;

namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheKey:IEquatable<ISydenorCacheKey>
    {
        void Init(string serializationData);
        string SerializationData { get; }
        string Key { get; }
        bool HasValue { get; }
    }
}
