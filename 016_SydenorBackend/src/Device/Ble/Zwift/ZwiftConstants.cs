/*
 * Holds the fixed values used when talking to Zwift devices over BLE: the per-device advertising
 * IDs and manufacturer ID, the protocol version bytes, message identifiers, start-message
 * payloads, ZCS device-type codes and how long to wait for capabilities.
 */
namespace Sydenor.Backend.Device.Ble.Zwift
{
    public static class ZwiftConstants
    {
        /// <summary>
        /// Every advertising ID in this group is a distinct single byte, so one byte from an
        /// advertisement is enough to match a single device variant.
        /// </summary>
        public const byte ClickV1AdvertisingId = 0x09;
        public const byte PlayRightAdvertisingId = 0x02;
        public const byte PlayLeftAdvertisingId = 0x03;
        public const byte RidePadRightAdvertisingId = 0x07;
        public const byte RidePadLeftAdvertisingId = 0x08;
        public const byte ClickV2RightAdvertisingId = 0x0a;
        public const byte ClickV2LeftAdvertisingId = 0x0b;
        public const short AdvertisingManufacturerId = 0x094a;
        public const byte PlayRightFw2AdvertisingId = 0x0e;
        public const byte PlayLeftFw2AdvertisingId = 0x0f;
        public const byte HubAdvertisingId = 0x06;
        /// <summary>
        /// Together the major and minor bytes give version 2.1, the same minimum TrainerData uses
        /// for its session handling.
        /// </summary>
        public const byte ZwiftProtocolMajorVersion = 0x02;
        public const byte ZwiftProtocolMinorVersion = 0x01;
        public const byte ClickStateMessage = 0x37;
        public const ushort ManufactureSpecificAuthenticationChallengeMessage = 0x0003;
        public const ushort ManufactureSpecificAuthenticationResponseMessage = 0x0004;
        /// <summary>
        /// These arrays are static readonly, so the reference cannot change but the contents can,
        /// and any write is seen by every caller.
        /// </summary>
        public static readonly byte[] RequestStartMessageData = { 0x00, 0x09 };
        public static readonly byte[] ResponseStartMessageData = { 0x01, 0x03 };

        /// <summary>
        /// The ASCII bytes of the text RideOn, with no length prefix or terminator.
        /// </summary>
        public static readonly byte[] RideOnGenericData = { (byte)'R', (byte)'i', (byte)'d', (byte)'e', (byte)'O', (byte)'n' };

        //Device type values as seen in the ZCS start message packets
        public const byte ZcsDeviceTypeSlave = 0x00;
        public const byte ZcsDeviceTypeCyclingTrainer = 0x01;
        public const byte ZcsDeviceTypeUserInput = 0x02;
        public const byte ZcsDeviceTypeTreadmill = 0x03;
        public const byte ZcsDeviceTypeSensorRelay = 0x04;
        public const byte ZcsDeviceTypeHeartRate = 0x05;
        public const byte ZcsDeviceTypePowerMeter = 0x06;
        public const byte ZcsDeviceTypeCadence = 0x07;
        public const byte ZcsDeviceTypeWifi = 0x08;


        /// <summary>
        /// How long, after a connect, to wait for the device capabilities before falling back
        /// to defaults.
        /// </summary>
        public const int CapabilitiesReadTimeoutMs = 3000;
    }
}
