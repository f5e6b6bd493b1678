/*
 * Compares service infos by name, type and domain, ignoring case, so a service whose TXT record
 * changed still matches. NetServiceInfo's own Equals and GetHashCode call the two internal
 * helpers, so both kinds of equality agree on identity and hashing.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Compares services by name, type and domain only, so a service whose TXT record changed is
    /// still the same service. DNS names compare without regard to case.
    /// </summary>
    public class NetServiceInfoComparerExcludingTxtRecord : IEqualityComparer<INetServiceInfo>
    {
        public bool Equals(INetServiceInfo x, INetServiceInfo y)
        {
            // Two nulls count as equal, so this must come before the null check below.
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            return SameIdentity(x, y);
        }

        /// <summary>
        /// A null info hashes to 0, in line with two nulls being equal.
        /// </summary>
        public int GetHashCode(INetServiceInfo obj) => obj is null ? 0 : IdentityHashCode(obj);

        internal static bool SameIdentity(INetServiceInfo x, INetServiceInfo y)
        {
            return string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(x.ServiceType, y.ServiceType, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(x.Domain, y.Domain, StringComparison.OrdinalIgnoreCase);
        }

        internal static int IdentityHashCode(INetServiceInfo obj)
        {
            var comparer = StringComparer.OrdinalIgnoreCase;
            unchecked
            {
                // Hashing with the same case-insensitive comparer as SameIdentity gives names that
                // differ only in case equal hashes; a null part adds 0.
                var hash = obj.Name == null ? 0 : comparer.GetHashCode(obj.Name);
                // The unchecked block lets the multiply by 397 wrap on overflow instead of
                // throwing.
                hash = hash * 397 ^ (obj.ServiceType == null ? 0 : comparer.GetHashCode(obj.ServiceType));
                return hash * 397 ^ (obj.Domain == null ? 0 : comparer.GetHashCode(obj.Domain));
            }
        }
    }
}
