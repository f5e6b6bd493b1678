using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;
using System;

namespace Sydenor.Backend.Device.Ble.Elite
{
    /// <summary>
    /// Represents the value read from the BLE characteristic EliteStatusSquareBike (0xf004).
    /// Contains virtual shifting status: sequential vs non-sequential mode, gear counts, current gear index.
    /// </summary>
    public class EliteSquareStatusValue : SuccessOnlyCharacteristicValue
    {
        /// <summary>
        /// Gets a value indicating whether the sequential shifting mode is enabled.
        /// </summary>
        public bool IsSequentialGear { get; }

        /// <summary>
        /// Active profile ID (0-15).
        /// </summary>
        public byte ActiveProfile { get; }

        /// <summary>
        /// Battery percentage (0-100).
        /// </summary>
        public byte BatteryPercent { get; }

        /// <summary>
        /// Pressed buttons.
        /// </summary>
        public EliteSquareButtons PressedButtons { get; }

        /// <summary>
        /// Front (chainring) gear count. 0 when sequential.
        /// </summary>
        public byte FrontGearCount { get; }

        /// <summary>
        /// Rear (cassette) gear count. 0 when sequential.
        /// </summary>
        public byte RearGearCount { get; }

        /// <summary>
        /// Front chainring teeth count. 0 when sequential.
        /// </summary>
        public byte FrontTeethCount { get; }

        /// <summary>
        /// Rear cassette teeth count. 0 when sequential.
        /// </summary>
        public byte RearTeethCount { get; }

        /// <summary>
        /// Current front gear position. 0 when sequential.
        /// </summary>
        public byte CurrentFrontGear { get; }

        /// <summary>
        /// Current rear gear position. 0 when sequential.
        /// </summary>
        public byte CurrentRearGear { get; }

        /// <summary>
        /// Total gears count. 0 when non-sequential.
        /// </summary>
        public byte SequentialTotalGears { get; }

        /// <summary>
        /// Ratio between front and rear mechanism. 0 when non-sequential.
        /// </summary>
        public ushort SequentialRatio { get; }

        /// <summary>
        /// Current sequential gear position. 0 when non-sequential.
        /// </summary>
        public byte CurrentSequentialGear { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EliteSquareStatusValue"/> class,
        /// parsing the raw EliteStatusSquareBike data.
        /// </summary>
        /// <param name="data">Raw data from BLE characteristic</param>
        public EliteSquareStatusValue(byte[] data) : base(BleApi.Characteristics.EliteStatusSquareBike, data)
        {
            // 12 bytes is the sequential minimum; the longer non-sequential layout is checked
            // after the mode bit is read.
            if (data == null || data.Length < 12) // at least 12 bytes
            {
                throw new ArgumentException($"Invalid data length for {Id.ToLogString()} {data?.ToHexString()}. EliteStatusSquareBike data must be at least 14 bytes for non-sequential mode or 12 bytes for sequential mode.", nameof(data));
            }

            // Byte 0: Profile status
            //    Bit 0: Shifting mode(0 = "Normal / Non - Sequential", 1 = "Sequential")
            IsSequentialGear = (data[0] & 0x01) != 0;
            ActiveProfile = data[1];
            BatteryPercent = data[2];
            // Bytes 3..6 hold the pressed-button mask, byte-swapped after reading.
            PressedButtons = (EliteSquareButtons)BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt32(data, 3));
            // Bytes 7 onward differ by mode, so only the fields of the active mode are set and the
            // others stay 0.
            if (!IsSequentialGear)
            {
                // Non-sequential layout: 14 bytes minimum
                if (data.Length < 14)
                {
                    throw new ArgumentException($"Invalid data length for {Id.ToLogString()} {data?.ToHexString()}. EliteStatusSquareBike data must be at least 14 bytes for non-sequential mode or 12 bytes for sequential mode.", nameof(data));
                }

                FrontGearCount = data[8];
                RearGearCount = data[9];
                FrontTeethCount = data[10];
                RearTeethCount = data[11];
                CurrentFrontGear = data[12];
                CurrentRearGear = data[13];
                return;
            }
            // Sequential layout: 12 bytes total (byte 8 = total gears, byte 9-10 = ratio, byte 11 = current index)
            SequentialTotalGears = data[8];
            // Ratio is byte-swapped after reading bytes 9..10.
            SequentialRatio = BitConvertHelper.SwapBytes(BitConvertHelper.ToUInt16(data, 9));
            CurrentSequentialGear = data[11];
        }
    }
}
