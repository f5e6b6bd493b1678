/*
 * Base for calibration pages. Byte 1 holds the calibration sub-id, and every byte from index 2
 * onward is kept raw in CalibrationData. Subclasses call CheckCalibrationPage to reject a sub-id
 * they do not parse.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ant.HwInterface;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public abstract class BaseCalibrationMainDataPageValue : BaseBikePowerPageValue
    {
        public CalibrationPageId CalibrationPageId { get; }

        public byte[] CalibrationData { get; }

        /// <summary>
        /// This hides the base ParsePageType, so calls made through this type decode the sub-id
        /// rather than the page number.
        /// </summary>
        public static CalibrationPageId ParsePageType(byte b)
        {
            return (CalibrationPageId) b;
        }

        protected BaseCalibrationMainDataPageValue(byte[] data) : base(data)
        {
            CalibrationPageId = ParsePageType(data[1]);
            // For an 8-byte page this keeps 6 bytes; an array of two bytes or fewer gives an empty
            // result.
            CalibrationData = data.Skip(2).ToArray();

            // The page check runs after byte 1 has been read, so a payload with a wrong page
            // number still throws here.
            CheckPage(BikePowerPage.Calibration0x01);
        }

        protected void CheckCalibrationPage(CalibrationPageId id)
        {
            if (CalibrationPageId != id)
            {
                throw new ArgumentException(
                    $"Mismatching calibration page reader used, id: {CalibrationPageId}, should be: {id}");
            }
        }
    }
}
