/*
 * Parses a Cycling Power Measurement notification: a 16-bit flags word and a signed power value,
 * followed by optional fields that the flags announce. Fields are read in a fixed order with a
 * running offset, so each present field moves the start of the next one. Absent fields stay null,
 * and scaled fields are converted to doubles as they are read.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    public class MeasurementValue : SuccessOnlyCharacteristicValue {
        #region nested types

        /// <summary>
        /// Holds two 12-bit angles. Both setters keep only the low 12 bits, so each value ranges
        /// from 0 to 4095.
        /// </summary>
        public struct ExtremeAngleValue
        {
            public ushort Min {
                get => min;
                
                set => min = (ushort)(value & 0xFFF);
            }
            
            public ushort Max {
                get => max;
                
                set => max = (ushort)(value & 0xFFF);
            }

            private ushort min;
            private ushort max;
        }

        public struct ExtremeForceValue
        {
            public short Min;
            public short Max;
        }

        public struct ExtremeTorqueValue
        {
            public double Min;
            public double Max;
        }

        #endregion
        
        public PedalPowerBalanceReference PedalPowerBalanceReference { get; }
        public AccumulatedTorqueSource AccumulatedTorqueSource { get; }
        public bool OffsetCompensationIndicator { get; }
        public short Power { get; }
        public MeasurementFlags Flags { get; }
        public double? PedalBalance { get; }
        public double? AccumulatedTorque { get; }
        public WheelRevolution? WheelRevolution { get; }
        public CrankRevolution? CrankRevolution { get; }
        public ExtremeForceValue? ExtremeForce { get; }
        public ExtremeTorqueValue? ExtremeTorque { get; }
        public ExtremeAngleValue? ExtremeAngle { get; }
        public ushort? TopDeadSpotAngle { get; }
        public ushort? BottomDeadSpotAngle { get; }
        public ushort? AccumulatedEnergy { get; }
        
        public MeasurementValue(byte[] data) : base(BleApi.Characteristics.CyclingPowerMeasurement, data) {
            if (data == null || data.Length < 4) {
                throw new ArgumentException("Invalid data for " + Id.ToLogString() + " " + data?.ToHexString() + ".", nameof(data));
            }
            
            Flags = (MeasurementFlags)BitConvertHelper.ToUInt16(data, 0);
            // These flags only set descriptive properties. When a flag is clear, the reference and
            // source keep their enum defaults and the indicator stays false.
            if (Flags.HasFlag(MeasurementFlags.PedalPowerBalanceReference)) {
                PedalPowerBalanceReference = CyclingPower.PedalPowerBalanceReference.Left;
            }
            if (Flags.HasFlag(MeasurementFlags.AccumulatedTorqueSource)) {
                AccumulatedTorqueSource = CyclingPower.AccumulatedTorqueSource.CrankBased;
            }
            if (Flags.HasFlag(MeasurementFlags.OffsetCompensationIndicator)) {
                OffsetCompensationIndicator = true;
            }
            Power = BitConvertHelper.ToInt16(data, 2);
            
            // The optional fields start at byte 4. The checks below must stay in wire order,
            // because each one advances the offset by its field's size.
            int offset = 4;
            if (Flags.HasFlag(MeasurementFlags.PedalPowerBalancePresent)) {
                // Balance is in half-percent units, so a raw 101 becomes 50.5.
                PedalBalance = BitConvertHelper.ToUInt8(data, offset) / 2.0;
                ++offset;
            }
            if (Flags.HasFlag(MeasurementFlags.AccumulatedTorquePresent)) {
                // Torque is in 1/32 units, so a raw 64 becomes 2.0.
                AccumulatedTorque = BitConvertHelper.ToUInt16(data, offset) / 32.0;
                offset+=2;
            }
            if (Flags.HasFlag(MeasurementFlags.WheelRevolutionDataPresent)) {
                // Wheel data is a 32-bit count plus a 16-bit event time, six bytes in all. Crank
                // data below uses a 16-bit count and takes four bytes.
                WheelRevolution = new WheelRevolution
                {
                    Count = BitConvertHelper.ToUInt32(data, offset),
                    Time = BitConvertHelper.ToUInt16(data, offset+4)
                };
                offset+=6;
            }
            if (Flags.HasFlag(MeasurementFlags.CrankRevolutionDataPresent)) {
                CrankRevolution = new CrankRevolution()
                {
                    Count = BitConvertHelper.ToUInt16(data, offset),
                    Time = BitConvertHelper.ToUInt16(data, offset+2)
                };
                offset+=4;
            }
            if (Flags.HasFlag(MeasurementFlags.ExtremeForceMagnitudesPresent)) {
                // Maximum comes before minimum in both the force and the torque extremes. Torque
                // is signed and scaled by 1/32, so a raw -64 becomes -2.0.
                ExtremeForce = new ExtremeForceValue
                {
                    Max = BitConvertHelper.ToInt16(data, offset),
                    Min = BitConvertHelper.ToInt16(data, offset+2)
                };
                offset+=4;
            }
            if (Flags.HasFlag(MeasurementFlags.ExtremeTorqueMagnitudesPresent)) {
                ExtremeTorque = new ExtremeTorqueValue
                {
                    Max = BitConvertHelper.ToInt16(data, offset)/32.0,
                    Min = BitConvertHelper.ToInt16(data, offset+2)/32.0
                };
                offset+=4;
            }
            if (Flags.HasFlag(MeasurementFlags.ExtremeAnglesPresent)) {
                // Two 12-bit angles packed into three bytes share the middle byte. Max takes the
                // 16 bits at the offset and its setter keeps the low 12; Min takes the 16 bits one
                // byte later, shifted right by 4. For bytes 0x34 0x12 0xAB read low byte first,
                // Max is 0x234 and Min is 0xAB1.
                ExtremeAngle = new ExtremeAngleValue
                {
                    Max = BitConvertHelper.ToUInt16(data, offset),
                    Min = (ushort)(BitConvertHelper.ToUInt16(data, offset+1) >> 4)
                };
                offset+=3;
            }
            if (Flags.HasFlag(MeasurementFlags.TopDeadSpotAnglePresent)) {
                TopDeadSpotAngle = BitConvertHelper.ToUInt16(data, offset);
                offset+=2;
            }
            if (Flags.HasFlag(MeasurementFlags.BottomDeadSpotAnglePresent)) {
                BottomDeadSpotAngle = BitConvertHelper.ToUInt16(data, offset);
                offset+=2;
            }
            if (Flags.HasFlag(MeasurementFlags.AccumulatedEnergyPresent)) {
                // Energy is the last field, so the offset is not advanced after it.
                AccumulatedEnergy = BitConvertHelper.ToUInt16(data, offset);
            }
        }
    }
}
