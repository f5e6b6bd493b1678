using System;
using System.Linq;

namespace Sydenor.Backend.Device
{
    /// <summary>
    /// Base class for parameters passed to command construction. <br/>
    /// To construct a command with some parameters you should avoid passing raw data types to method like "ushort SomeUshortValue". <br/>
    /// Instead create class derived from BaseParams and pass instance of that class to command construction method. <br/>
    /// Built-in byte conversion ensures correct type and size. <br/>
    /// This also prevents bugs where parameters of the same type are passed to command in wrong order. <br/>
    /// </summary>
    public abstract class BaseParams : IEquatable<BaseParams>
    {
        /// <summary>
        /// Two nulls compare equal; one null against a non-null is never equal, so Equals is only
        /// called with both operands present.
        /// </summary>
        public static bool operator ==(BaseParams p1, BaseParams p2)
        {
            if (ReferenceEquals(p1, p2)) return true;
            return !ReferenceEquals(p1, null) && !ReferenceEquals(p2, null) && p1.Equals(p2);
        }

        public static bool operator !=(BaseParams p1, BaseParams p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Fills the bytes of a command that carry no value.
        /// </summary>
        protected const byte InvalidByteValue = 0xFF;

        private byte[] byteData;

        protected BaseParams()
        {
        }

        /// <summary>
        /// Derived types that parse received bytes use this path; the bytes are checked for length
        /// and GenerateBytes is then never called.
        /// </summary>
        protected BaseParams(byte[] data, int requiredSize)
        {
            CheckAndSetByteData(data, requiredSize);
        }

        public byte[] ByteData
        {
            // Bytes are generated once on first read and cached, so GenerateBytes must depend only
            // on state that is fixed by then.
            get { return byteData ?? (byteData = GenerateBytes()); }
            private set { byteData = value; }
        }

        protected abstract byte[] GenerateBytes();

        /// <summary>
        /// Equality needs the same runtime type as well as equal bytes, so two different param
        /// types with identical bytes stay unequal.
        /// </summary>
        public virtual bool Equals(BaseParams other)
        {
            return GetType() == other?.GetType() && other.ByteData.SequenceEqual(ByteData);
        }

        public override bool Equals(object other)
        {
            return Equals(other as BaseParams);
        }

        private void CheckAndSetByteData(byte[] data, int requiredSize)
        {
            // A null array or any length other than requiredSize throws, for example 3 bytes where
            // 2 are required.
            if (data == null || data.Length != requiredSize) {
                throw new ArgumentException($"{nameof(data)} must be {requiredSize} bytes long");
            }

            ByteData = data;
        }
    }
}
