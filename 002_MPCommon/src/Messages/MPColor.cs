/*
 * Holds an RGB colour with value equality and sends it as exactly three bytes, R then G then B.
 * Because it is a struct, it is read back through the reader constructor. The interface
 * Deserialize throws, so the generic Get helpers, which call Deserialize on a new T, cannot read
 * MPColor.
 */
using System;
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    public struct MPColor : IMPNetSerializable
    {
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public MPColor(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Reads the bytes in the same R, G, B order that Serialize writes them.
        /// </summary>
        public MPColor(NetDataReader r, uint version)
        {
            R = r.GetByte();
            G = r.GetByte();
            B = r.GetByte();
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = R.GetHashCode();
                // Multiplying by 397 before each XOR makes channel order count, so (1,2,3) and
                // (3,2,1) usually hash differently.
                hashCode = (hashCode * 397) ^ G.GetHashCode();
                hashCode = (hashCode * 397) ^ B.GetHashCode();
                return hashCode;
            }
        }

        public bool Equals(MPColor other)
        {
            return R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj)
        {
            return obj is MPColor color && Equals(color);
        }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(R);
            w.Put(G);
            w.Put(B);
        }

        void IMPNetSerializable.Deserialize(NetDataReader r, uint version)
        {
            throw new InvalidOperationException("use ctor to deserialize struct");
        }
    }
}
