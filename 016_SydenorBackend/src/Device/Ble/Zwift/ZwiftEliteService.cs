/*
 * Sets up a ZwiftService for Elite devices, with the device type chosen by the caller instead of
 * fixed. Writes use write-with-response. The base also receives the packet from
 * ZwiftPacketFactory.GetRideOnEliteMessage and a true flag, both of which the bike control variant
 * leaves out.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;

namespace Sydenor.Backend.Device.Ble.Zwift {
  public class ZwiftEliteService : ZwiftService {
    /// <summary>
    /// GetRideOnEliteMessage is called once per construction, so each instance gets the packet
    /// built at that moment. The constructor is internal, so only this assembly can create the
    /// service.
    /// </summary>
    internal ZwiftEliteService(ZwiftDeviceType deviceType,
                               BleServiceInfo service,
                               IEventAggregator messenger,
                               IDeviceEnvironment settings,
                               IBleHwInterface hwInterface,
                               ServiceStateChanged serviceStateChanged,
                               ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : base(deviceType,
                                                                                             service,
                                                                                             messenger,
                                                                                             settings,
                                                                                             hwInterface,
                                                                                             serviceStateChanged,
                                                                                             serviceCapabilitiesUpdated,
                                                                                             BleCharacteristicWriteType.WriteWithResponse,
                                                                                             ZwiftPacketFactory.GetRideOnEliteMessage(),
                                                                                             true) {
    }

  }
}
