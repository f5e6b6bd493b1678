namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public enum CtfCalibrationMessageId
    {
        /// <summary>
        /// Counts up from 1 to the serial number; the acknowledgement is 0xAC.
        /// </summary>
        Offset0X01 = 1,
        Slope0X02,
        SerialNumber0X03,
        Acknowledgement0XAC = 0xAC
    }
}
