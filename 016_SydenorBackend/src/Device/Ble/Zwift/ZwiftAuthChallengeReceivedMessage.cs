/*
 * Carries one authentication challenge received from a Zwift device: the BLE service it arrived
 * on, the device type and the raw challenge bytes, all set once by the constructor.
 */
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Ble.Zwift
{
    public class ZwiftAuthChallengeReceivedMessage
    {
        public ZwiftAuthChallengeReceivedMessage(BleServiceInfo serviceInfo, ZwiftDeviceType deviceType, byte[] payload)
        {
            ServiceInfo = serviceInfo;
            DeviceType = deviceType;
            Payload = payload;
        }

        public BleServiceInfo ServiceInfo { get; }

        public ZwiftDeviceType DeviceType { get; }

        public byte[] Payload { get; }
    }
}
