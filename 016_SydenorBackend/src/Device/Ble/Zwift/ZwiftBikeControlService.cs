/*
 * Sets up a ZwiftService for a bike control device: the device type is fixed to BikeControl and
 * writes go out without response. Every collaborator and callback is passed to the base unchanged,
 * and the class adds no behaviour of its own.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;

namespace Sydenor.Backend.Device.Ble.Zwift {
  public class ZwiftBikeControlService : ZwiftService {
    /// <summary>
    /// Unlike ZwiftEliteService, this passes neither a ZwiftPacketFactory packet nor the trailing
    /// flag, so the base constructor's values for those omitted arguments apply.
    /// </summary>
    internal ZwiftBikeControlService(BleServiceInfo service,
                                     IEventAggregator messenger,
                                     IDeviceEnvironment settings,
                                     IBleHwInterface hwInterface,
                                     ServiceStateChanged serviceStateChanged,
                                     ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : base(ZwiftDeviceType.BikeControl,
                                                                                                   service,
                                                                                                   messenger,
                                                                                                   settings,
                                                                                                   hwInterface,
                                                                                                   serviceStateChanged,
                                                                                                   serviceCapabilitiesUpdated,
                                                                                                   BleCharacteristicWriteType.WriteWithoutResponse) {
    }

  }
}
