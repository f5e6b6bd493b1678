/*
 * Immutable retry configuration with value equality over type, base delay and attempt count, so
 * equal setups map to the same cached policy.
 */
using System;

namespace Sydenor.Backend.Network.Retry
{
    public class RetrySetup
    {
        public RetrySetup(RetryType type, TimeSpan baseDelay, uint maxAttempts)
        {
            Type = type;
            BaseDelay = baseDelay;
            MaxAttempts = maxAttempts;
        }

        public RetryType Type { get; }
        public TimeSpan BaseDelay { get; }
        public uint MaxAttempts { get; }

        #region Equality

        bool Equals(RetrySetup other)
        {
            return Type == other.Type &&
                   BaseDelay.Equals(other.BaseDelay) &&
                   MaxAttempts == other.MaxAttempts;
        }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact runtime types keeps a subclass instance from equalling a base
            // instance, so the private typed overload runs only on matching types.
            if (obj.GetType() != GetType()) return false;
            return Equals((RetrySetup)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine((int)Type, BaseDelay, MaxAttempts);
        }

        #endregion
    }
}
