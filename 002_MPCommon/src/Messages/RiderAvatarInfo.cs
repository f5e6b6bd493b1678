/*
 * Describes a rider avatar as an optional preset id plus an ordered list of parts, and sends the
 * id followed by the parts through PutCollection. Reading refills the existing Parts list in
 * place. Equality and hashing are built on RiderAvatarPartInfo's equality and hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public class RiderAvatarInfo : IMPNetSerializable, IEquatable<RiderAvatarInfo>
    {
        public string PresetId { get; set; }
        
        public List<RiderAvatarPartInfo> Parts { get; set; } = new List<RiderAvatarPartInfo>();
        
        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(PresetId);
            w.PutCollection(version, Parts);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            var presetIdData = r.GetString();
            // An empty id read back becomes null, so empty and null ids both end up as null after
            // a round trip.
            PresetId = string.IsNullOrEmpty(presetIdData) ? null : presetIdData;
            // Clears the current Parts list and adds the decoded parts to it; the list instance is
            // not replaced.
            r.GetCollection(version, Parts);
        }
        
        public bool Equals(RiderAvatarInfo other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // SequenceEqual depends on order and compares parts with RiderAvatarPartInfo.Equals,
            // so the same parts in a different order are not equal.
            return PresetId == other.PresetId && Parts.SequenceEqual(other.Parts);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived type never equals
            // a base instance.
            return obj.GetType() == GetType() && Equals((RiderAvatarInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // XOR ignores order, so equal avatars still hash the same. A null or empty id adds
                // nothing to the hash.
                var hashCode = Parts == null ? 0 : Parts.Aggregate(0, (current, part) => current ^ part.GetHashCode());
                if (!string.IsNullOrEmpty(PresetId))
                    hashCode = (hashCode * 397) ^ PresetId.GetHashCode();

                return hashCode;
            }
        }
    }
}
