using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// A named service as a browser reports it. Two infos are equal when name, type, domain and
    /// every TXT record entry match; <see cref="NetServiceInfoComparerExcludingTxtRecord"/> leaves the
    /// TXT record out. DNS names compare without regard to case, and a missing TXT record equals an
    /// empty one.
    /// </summary>
    public class NetServiceInfo : INetServiceInfo
    {
        public NetServiceInfo(string name, string serviceType, string domain, Dictionary<string, string> txtRecord)
        {
            Name = name;
            ServiceType = serviceType;
            Domain = domain;
            TxtRecord = txtRecord;
        }

        public string Name { get; }

        public string ServiceType { get; }

        public string Domain { get; }

        public Dictionary<string, string> TxtRecord { get; }

        public bool Equals(INetServiceInfo other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return NetServiceInfoComparerExcludingTxtRecord.SameIdentity(this, other)
                   && SameTxtRecord(TxtRecord, other.TxtRecord);
        }

        public override bool Equals(object obj) => obj is INetServiceInfo other && Equals(other);

        public override int GetHashCode() => NetServiceInfoComparerExcludingTxtRecord.IdentityHashCode(this);

        public override string ToString() => $"{Name}.{ServiceType}.{Domain}";

        private static bool SameTxtRecord(Dictionary<string, string> a, Dictionary<string, string> b)
        {
            var countA = a?.Count ?? 0;
            var countB = b?.Count ?? 0;
            if (countA != countB)
                return false;
            if (countA == 0)
                return true;

            return a.All(entry => b.TryGetValue(entry.Key, out var value) && string.Equals(entry.Value, value, StringComparison.Ordinal));
        }
    }
}
