/*
 * Decodes the trainer torque page's wheel tick count, instantaneous cadence, accumulated wheel
 * period and accumulated wheel torque into a Torque value, which FecDevice feeds to its
 * wheel-torque computation.
 */
using Sydenor.Backend.Device.Ant.Common;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class TrainerTorqueFePageValue : FeDataPageValue
    {
        public Torque WheelTorque { get; }

        public TrainerTorqueFePageValue(byte[] data) : base(data)
        {
            CheckPage(FePage.SpecificTrainerTorque0X1A);

            var rawWheelTicks = BitConvertHelper.ToUInt8(data, 1);
            var instantCadence = BitConvertHelper.ToUInt8(data, 2);
            var sumWheelPeriod = BitConvertHelper.ToUInt16(data, 3);
            var sumWheelTorque = BitConvertHelper.ToUInt16(data, 5);

            WheelTorque = new Torque(rawWheelTicks, instantCadence, sumWheelPeriod, sumWheelTorque);

            BitConvertHelper.Lsn(data, StateByteIndex);
        }
    }
}
