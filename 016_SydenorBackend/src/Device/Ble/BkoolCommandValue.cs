/*
 * Parses a raw command payload of at least eight bytes into one control value, chosen by the page
 * byte at index 0: target power, basic resistance or gear ratio. Only the matching property is set
 * and the other two stay null. Null input, input shorter than eight bytes and input with an
 * unknown page all throw ArgumentException.
 */
using System;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble
{
    public class BkoolCommandValue : SuccessOnlyCharacteristicValue
    {
        public FePage Page { get; }
        public int? TargetPower { get; private set; }
        public int? BasicResistance { get; private set; }
        public double? GearRatio { get; private set; }

        public BkoolCommandValue(byte[] data) : base(BleApi.Characteristics.BkoolCommand, data)
        {
            if (data == null || data.Length < 8)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} - insufficient bytes.", nameof(data));
            }

            Page = (FePage)data[0];

            switch (Page)
            {
                case FePage.TargetPowerControlPage0X31:
                    TargetPower = CalculateTargetPower(data);
                    break;
                case FePage.BasicResistanceControlPage0X30:
                    BasicResistance = CalculateBasicResistance(data);
                    break;
                case FePage.FeUserConfiguration0X37:
                    GearRatio = CalculateGearRatio(data);
                    break;
                default:
                    throw new ArgumentException($"Unhandled page ID: {(byte)Page}", nameof(data));
            }
        }

        /// <summary>
        /// The 16-bit value at offset 6 is integer-divided by 4, which truncates: a raw value of
        /// 802 gives 200.
        /// </summary>
        private int CalculateTargetPower(byte[] data) => BitConvertHelper.ToUInt16(data, 6) / 4;
        /// <summary>
        /// Byte 7 is halved with truncation: 41 gives 20.
        /// </summary>
        private int CalculateBasicResistance(byte[] data) => BitConvertHelper.ToUInt8(data, 7) / 2;
        /// <summary>
        /// Byte 7 is scaled by 0.03: 100 gives about 3.0.
        /// </summary>
        private double CalculateGearRatio(byte[] data) => data[7] * 0.03;
    }
}
