/*
 * Decodes one received payload as a protobuf Message and pulls out the parts callers use most:
 * bike data, calibration status, status code and control permission. Each is set only when its
 * sub-message is present, and otherwise stays null. The full Message stays available for other
 * fields.
 */
using System;
using NLog;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public class NorratorCharacteristicValue : SuccessOnlyCharacteristicValue
  {
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

    private static bool Debug => Log.IsDebugEnabled;

    public NorratorCharacteristicType Type { get; }

    /// <summary>
    /// The base constructor calls type.GetGuid() before the data check runs, so an unknown type
    /// throws before an empty payload does.
    /// </summary>
    public NorratorCharacteristicValue(NorratorCharacteristicType type, byte[] data)
      : base(type.GetGuid(), data)
    {
      Type = type;
      // Null or zero-length data is rejected with ArgumentOutOfRangeException before any parsing.
      if (data == null || data.Length <= 0)
        throw new ArgumentOutOfRangeException(nameof(data));

      // The protobuf parser throws on bytes that are not a valid Message, so construction fails
      // and no partial object is created.
      Message = Message.Parser.ParseFrom(data);
      if (Message.BikeDataMessage != null)
      {
        BikeData = new NorratorBikeData(Message.BikeDataMessage);
      }

      if (Message.CalibrationStatus != null)
      {
        CalibrationStatus = new NorratorCalibrationStatus(Message.CalibrationStatus);
      }

      if (Message.StatusResponse != null)
      {
        this.StatusCode = Message.StatusResponse.Code;
      }

      if (Message.ControlPermissionResponse != null)
      {
        this.ControlPermission = Message.ControlPermissionResponse.Permission;
      }
    }

    public Message Message { get; }

    public NorratorBikeData BikeData { get; }

    public NorratorCalibrationStatus CalibrationStatus { get; }

    public StatusCodeEnum? StatusCode { get; }

    public ControlPermissionEnum? ControlPermission { get; }
  }
}
