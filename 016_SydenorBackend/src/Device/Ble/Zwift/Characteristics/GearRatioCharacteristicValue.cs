/*
 * Decodes a gear-ratio reply from the ZwiftTx characteristic. The first byte must be 0x3c, and the
 * remaining bytes are parsed as a protobuf DeviceInformation message. When the message id is 520
 * and it holds at least one reply value, the first value sets GearRatio and the result becomes
 * Success. Otherwise GearRatio stays 0 and the result stays UnexpectedResult.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer;
using Sydenor.Backend.Device.Commands;


namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
  public class GearRatioCharacteristicValue : BaseCharacteristicValue
  {
    public double GearRatio { get; }

    private readonly CommandResponseCode result = CommandResponseCode.UnexpectedResult;

    public GearRatioCharacteristicValue(byte[] data)
      : base(BleApi.Characteristics.ZwiftTx, data)
    {
      if (data == null || data.Length < 1)
        throw new ArgumentNullException(nameof(data));

      if (data[0] != 0x3c) throw new ArgumentException($"Unexpected data flag value. First data item should be {0x3c}, {data[0]} found.");

      ProtoBuffer.DeviceInformation info = ProtoBuffer.DeviceInformation.Parser.ParseFrom(data.Skip(1).ToArray());

      if (info?.SubContent?.Content?.ReplyData != null && info.SubContent.Content.ReplyData.Count > 0 && info.InformationId == 520)
      {
        uint value = info.SubContent.Content.ReplyData.FirstOrDefault();
        // The reply is fixed-point by 10000: a reply value of 25000 gives 2.5.
        GearRatio = value / 10000d;
        result = CommandResponseCode.Success;
      }
    }

    public override CommandResponseCode ToDeviceCommandResponseCode() => result;
  }
}
