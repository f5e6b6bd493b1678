/*
 * Describes one avatar part with three strings, id, category and colour, sent in that order, with
 * value equality over all three.
 */
using System;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public class RiderAvatarPartInfo : IMPNetSerializable, IEquatable<RiderAvatarPartInfo>
    {
        public string Id { get; set; }
        public string Category { get; set; }
        public string Color { get; set; }
        
        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(Id);
            w.Put(Category);
            w.Put(Color);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            // The strings are read back unchanged; unlike RiderAvatarInfo, empty strings are not
            // turned into null.
            Id = r.GetString();
            Category = r.GetString();
            Color = r.GetString();
        }
        
        public bool Equals(RiderAvatarPartInfo other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // String == compares ordinal values and treats two nulls as equal, but null and "" as
            // different.
            return Id == other.Id &&
                   Category == other.Category &&
                   Color == other.Color;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only the exact same runtime type can be equal.
            return obj.GetType() == GetType() && Equals((RiderAvatarPartInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null and empty fields are skipped, so a part with only Color set hashes to
                // Color.GetHashCode(). A null and an empty value hash the same even though Equals
                // tells them apart.
                var hashCode = string.IsNullOrEmpty(Id) ? 0 : Id.GetHashCode();
                if (!string.IsNullOrEmpty(Category))
                    hashCode = (hashCode * 397) ^ Category.GetHashCode();
                if (!string.IsNullOrEmpty(Color))
                    hashCode = (hashCode * 397) ^ Color.GetHashCode();
                return hashCode;
            }
        }
    }
}
