using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.SpeedAndCadence
{
    /// <summary>
    /// Stores byte[8]
    /// 2     - UInt16 CadenceEventTime in 1/1024 s (0-64 s rollover time)
    /// 2     - UInt16 CadenceRevolutionCount
    /// 2     - UInt16 SpeedEventTime
    /// 2     - UInt16 SpeedRevolutionCount
    /// </summary>
    public class SpeedAndCadencePageValue : BasePageValue
    {
        /// <summary>
        /// Revolution cadence status data.
        /// </summary>
        public Revolution CadenceRevolution { get; }

        /// <summary>
        /// Revolution speed status data.
        /// </summary>
        public Revolution SpeedRevolution { get; }

        /// <inheritdoc/>
        public SpeedAndCadencePageValue(byte[] data) : base(AntDeviceType.SpeedAndCadence, data)
        {
            // Bytes 2-3 hold the cadence count and bytes 0-1 its event time, in that order in the
            // page.
            CadenceRevolution = new Revolution
            {
                Count = BitConvertHelper.ToUInt16(data, 2),
                RawTime = BitConvertHelper.ToUInt16(data, 0)
            };

            // Bytes 6-7 hold the speed count and bytes 4-5 its event time.
            SpeedRevolution = new Revolution
            {
                Count = BitConvertHelper.ToUInt16(data, 6),
                RawTime = BitConvertHelper.ToUInt16(data, 4)
            };
        }

        /// <inheritdoc />
        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            // Data pages carry no command result, so they always report success.
            return CommandResponseCode.Success;
        }
    }
}
