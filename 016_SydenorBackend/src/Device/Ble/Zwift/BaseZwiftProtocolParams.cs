/*
 * Serializes the protobuf HubCommand that subclasses set into the bytes BaseParams produces, so
 * the command must be assigned before bytes are generated.
 */
using Google.Protobuf;
using Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer;

namespace Sydenor.Backend.Device.Ble.Zwift {
  public abstract class BaseZwiftProtocolParams : BaseParams {
    protected HubCommand ZwiftHubCommand { get; set; }

    protected override byte[] GenerateBytes() {
      return ZwiftHubCommand.ToByteArray();
    }
  }
}
