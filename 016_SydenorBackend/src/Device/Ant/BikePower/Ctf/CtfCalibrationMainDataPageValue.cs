/*
 * Base for parsed calibration pages of the CtfPowerSensorDefinedMessage0X10 kind. The constructor
 * validates the calibration page id and reads the message id from byte 2. Subclasses then call
 * CheckCalibrationMessageId, which throws ArgumentException for data meant for another reader.
 */
using Sydenor.Backend.Device.Ant.BikePower;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public abstract class CtfCalibrationMainDataPageValue : BaseCalibrationMainDataPageValue
    {
        public CtfCalibrationMessageId CtfCalibrationMessageId { get; }

        public CtfCalibrationMainDataPageValue(byte[] data) : base(data)
        {
            CheckCalibrationPage(CalibrationPageId.CtfPowerSensorDefinedMessage0X10);
            CtfCalibrationMessageId = (CtfCalibrationMessageId) BitConvertHelper.ToUInt8(data, 2);
        }

        protected void CheckCalibrationMessageId(CtfCalibrationMessageId id)
        {
            if (CtfCalibrationMessageId != id)
            {
                throw new System.ArgumentException(
                    $"Mismatching calibration page reader used, message id: {CtfCalibrationMessageId}, should be: {id}");
            }
        }
    }
}
