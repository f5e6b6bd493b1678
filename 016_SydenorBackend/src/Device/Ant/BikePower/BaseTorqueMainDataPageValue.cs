/*
 * Parses the layout shared by the wheel and crank torque pages: byte 1 is the event count, byte 2
 * is cvalue, byte 3 is cadence, bytes 4–5 are the timestamp and bytes 6–7 are the accumulated
 * torque. These are bundled into one Torque, which subclasses expose after checking byte 0.
 */
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Extensions;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public abstract class BaseTorqueMainDataPageValue : BaseBikePowerPageValue
    {
        protected Torque torque { get; }

        public byte? Cadence { get; }

        private const int InvalidRawCadence = 0xFF;

        protected BaseTorqueMainDataPageValue(byte[] data) : base(data)
        {
            var eventCount = BitConvertHelper.ToUInt8(data, 1);
            var cvalue = BitConvertHelper.ToUInt8(data, 2);
            var cadence = BitConvertHelper.ToUInt8(data, 3);
            // A raw value of 0xFF leaves Cadence null, so readers must test HasValue before using
            // it.
            if (cadence != InvalidRawCadence)
            {
                Cadence = cadence;
            }

            var changeEventTimestamp = BitConvertHelper.ToUInt16(data, 4);
            var accTorque = BitConvertHelper.ToUInt16(data, 6);

            torque = new Torque(eventCount, cvalue, changeEventTimestamp, accTorque);
        }
    }
}
