/*
 * Maps each of the three Norrator characteristic kinds to its characteristic GUID in BleApi. Any
 * other enum value throws ArgumentOutOfRangeException, so a new kind must be added to this switch.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public static class NorratorCharacteristicTypeExtensions
  {
    public static Guid GetGuid(this NorratorCharacteristicType type)
    {
      switch (type)
      {
        case NorratorCharacteristicType.Async:
          return BleApi.Characteristics.NorratorAsync;
        case NorratorCharacteristicType.SyncRx:
          return BleApi.Characteristics.NorratorSyncRx;
        case NorratorCharacteristicType.SyncTx:
          return BleApi.Characteristics.NorratorSyncTx;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }
  }
}
