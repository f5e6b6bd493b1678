using System;
using System.Linq;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Fitness Machine Status (0x2ADA): the op code, then its parameter. A changed target power
    /// carries the new power (2 bytes), changed simulation parameters carry all four (6 bytes); a
    /// shorter parameter leaves them null.
    /// </summary>
    public class StatusValue : SuccessOnlyCharacteristicValue
    {
        public StatusOpCode StatusCode { get; }
        public PowerParams PowerParams { get; }
        public SlopeParams SlopeParams { get; }

        public StatusValue(byte[] data) : base(BleApi.Characteristics.FitnessMachineStatus, data)
        {
            if (data == null || data.Length < 1)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            StatusCode = (StatusOpCode)data.ToUInt8(0);
            var parameter = data.Skip(1).ToArray();
            switch (StatusCode)
            {
                case StatusOpCode.TargetPowerChanged when parameter.Length >= 2:
                    PowerParams = new PowerParams(parameter.Take(2).ToArray());
                    break;
                case StatusOpCode.IndoorBikeSimulationParametersChanged when parameter.Length >= 6:
                    SlopeParams = new SlopeParams(parameter.Take(6).ToArray());
                    break;
            }
        }
    }
}
