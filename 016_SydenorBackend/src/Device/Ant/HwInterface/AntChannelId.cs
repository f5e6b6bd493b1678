/*
 * Holds the identity of one ANT channel as an immutable value: device number, device type,
 * transmission type and a pairing bit. Equality and hashing compare all four fields. ToString
 * writes them as dash-separated hex, and FromString reads the first three back.
 */
using System.Globalization;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public class AntChannelId
    {
        public readonly ushort DeviceNumber;
        public readonly bool PairingBit;
        public readonly AntDeviceType DeviceTypeId;
        public readonly byte TransmissionTypeId;

        /// <summary>
        /// The device type byte is cast to the enum without a range check. PairingBit is always
        /// false from this constructor, so every instance has it cleared.
        /// </summary>
        public AntChannelId(ushort deviceNum, byte deviceType, byte transmissionType)
        {
            DeviceNumber = deviceNum;
            DeviceTypeId = (AntDeviceType) deviceType;
            TransmissionTypeId = transmissionType;
            PairingBit = false;
        }
        
        public bool Equals(AntChannelId other)
        {
            return DeviceNumber == other.DeviceNumber &&
                   PairingBit == other.PairingBit &&
                   DeviceTypeId == other.DeviceTypeId &&
                   TransmissionTypeId == other.TransmissionTypeId;
        }
        
        public override bool Equals(object obj)
        {
            return obj is AntChannelId antDeviceId && Equals(antDeviceId);
        }
        
        public override int GetHashCode()
        {
            // The fields are folded together with multiply-by-397 and XOR. Overflow is allowed to
            // wrap so large products don't throw.
            unchecked
            {
                int hashCode = DeviceNumber.GetHashCode();
                hashCode = (hashCode * 397) ^ PairingBit.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) DeviceTypeId;
                hashCode = (hashCode * 397) ^ TransmissionTypeId.GetHashCode();
                return hashCode;
            }
        }
        
        public override string ToString()
        {
            // For example, device number 0x1234, transmission type 1 and a cleared pairing bit
            // give "…-1234-1-0" after the hex device type.
            return $"{DeviceTypeId:X}-{DeviceNumber:X}-{TransmissionTypeId:X}-{(PairingBit ? 1 : 0)}";
        }
        
        public static AntChannelId FromString(string address)
        {
            const NumberStyles hexStyle = NumberStyles.HexNumber | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
            // The split is capped at four parts, and only parts 0 to 2 are read, so the
            // pairing-bit part is ignored. Fewer than three parts throws IndexOutOfRangeException,
            // and non-hex text throws FormatException.
            var tokens = address.Split(new [] {'-'}, 4);
            return new AntChannelId(ushort.Parse(tokens[1], hexStyle), byte.Parse(tokens[0], hexStyle), byte.Parse(tokens[2], hexStyle));
        }
    }
}
