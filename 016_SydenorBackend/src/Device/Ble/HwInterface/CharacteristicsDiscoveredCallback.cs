using System.Collections.Generic;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Delivers the characteristic list, or an error in the response, for one DiscoverCharacteristic request.
    /// </summary>
    public delegate void CharacteristicsDiscoveredCallback(
        IBleHwInterface hwInterface,
        BleServiceInfo service,
        BleResponse<List<BleCharacteristicInfo>> response);
}
