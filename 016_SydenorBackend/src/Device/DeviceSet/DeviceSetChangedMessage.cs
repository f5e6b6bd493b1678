/*
 * A message that carries the changed device set; the constructor stores the reference as given,
 * null included.
 */
using Sydenor.Backend.DeviceSet;

namespace Sydenor.Backend.Device.DeviceSet {
  public class DeviceSetChangedMessage {
    public DeviceSetChangedMessage(BaseDeviceSet deviceSet) {
      DeviceSet = deviceSet;
    }

    public BaseDeviceSet DeviceSet { get; }
  }
}
