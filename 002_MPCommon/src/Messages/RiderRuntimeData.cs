using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// One rider's moving data. Cadence travels as a byte and power as a ushort, both through
    /// MPConvert, so NaN and out-of-range values arrive as NaN.
    /// </summary>
    public class RiderRuntimeData : IMPNetSerializable
    {
        /// <summary>
        /// The rider's peer id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Milliseconds: the event time in events, the sample's age otherwise.
        /// </summary>
        public int Time { get; set; }

        public float Distance { get; set; }
        public float Speed { get; set; }
        public float Power { get; set; }

        /// <summary>
        /// Cadence as sent; MPConvert.ByteNaN (0xFF) means unknown.
        /// </summary>
        public byte CadenceInner { get; set; } = MPConvert.ByteNaN;

        public float Cadence
        {
            get => MPConvert.ByteToFloat(CadenceInner);
            set => CadenceInner = MPConvert.FloatToByte(value);
        }

        public RiderStatus Status { get; set; }

        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(Id);
            w.Put(Time);
            w.Put(Distance);
            w.Put(Speed);
            w.Put(MPConvert.FloatToUShort(Power));
            w.Put(CadenceInner);
            w.Put((byte)Status);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            Id = r.GetInt();
            Time = r.GetInt();
            Distance = r.GetFloat();
            Speed = r.GetFloat();
            Power = MPConvert.UShortToFloat(r.GetUShort());
            CadenceInner = r.GetByte();
            Status = (RiderStatus)r.GetByte();
        }
    }
}
