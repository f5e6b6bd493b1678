namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public enum CtfCalibrationMessageId
    {
        /// <summary>
        /// Counts up from 1, so Acknowledgement is 4.
        /// </summary>
        Offset0X01 = 1,
        Slope0X02,
        SerialNumber0X03,
        Acknowledgement0X04
    }
}
