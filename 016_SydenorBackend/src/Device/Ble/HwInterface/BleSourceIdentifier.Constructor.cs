namespace Sydenor.Backend.Device.Ble.HwInterface
{
    internal partial struct BleSourceIdentifier
    {
        private BleSourceIdentifier(string address, string serviceUuid, string characteristicUuid)
        {
            Address = address;
            ServiceUuid = serviceUuid;
            CharacteristicUuid = characteristicUuid;
        }
    }
}
