/*
 * Validates a 13-byte Tacx frame read over BLE and extracts its FE page. The frame must start with
 * the sync byte, and its last byte must equal TacxFactory's checksum of the first twelve. The
 * 8-byte page is then parsed by FePageFactory.
 */
namespace Sydenor.Backend.Device.Ble.Tacx
{
    using System;
    using System.Linq;
    using Characteristic;
    using Device.Ant;
    using Device.Ant.FitnessEquipment;
    using Device.Tacx;
    using global::PeldaRia.Utils;
    using Extension;

    public class TacxValue : SuccessOnlyCharacteristicValue {
        private const int SyncByte = 0xA4;

        public TacxValue(byte[] data): base(BleApi.Characteristics.TacxFecRead, data) {
            if (data == null || data.Length != 13 || data[0] != SyncByte) {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.",
                    nameof(data));
            }

            // The checksum covers bytes 0–11 and is compared with byte 12.
            if (data[12] != TacxFactory.CheckSum(data.Take(12).ToArray())) {
                throw new ArgumentException($"Invalid checksum for {Id.ToLogString()} {data.ToHexString()}.",
                    nameof(data));
            }

            // The page is bytes 4–11, between the three bytes after sync and the checksum.
            PageData = data.Skip(4).Take(8).ToArray();

            FePageValue = FePageFactory.ParsePage(PageData);
        }

        public byte[] PageData { get; }

        public BaseAntPlusPageValue FePageValue { get; }
    }
}
