/*
 * Decodes the general settings page, exposing cycle length and incline as nullable values that are
 * null when the page carries the field's invalid marker.
 */
namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class GeneralSettingsFePageValue : FeDataPageValue
    {
        #region CycleLengthData

        private const double CycleLengthResolution = 0.01;

        private const byte InvalidRawCycleLength = 0xFF;

        #endregion

        #region InclineData

        private const double InclineResolution = 0.01;

        private const short InvalidRawIncline = 0x7FFF;

        #endregion

        public double? CycleLength { get; }

        public double? Incline { get; }

        public GeneralSettingsFePageValue(byte[] data) : base(data)
        {
            CheckPage(FePage.GeneralSettingsPage0X11);

            var rawCycleLength = global::PeldaRia.Utils.BitConvertHelper.ToUInt8(data, 3);
            // Unsigned byte in 0.01 steps, with 0xFF meaning no value; raw 210 gives 2.1.
            CycleLength = rawCycleLength != InvalidRawCycleLength ? rawCycleLength * CycleLengthResolution : default(double?);

            var rawIncline = global::PeldaRia.Utils.BitConvertHelper.ToInt16(data, 4);
            // Incline is signed, in 0.01 steps; raw -250 gives -2.5, and 0x7FFF means no value.
            Incline = rawIncline != InvalidRawIncline ? rawIncline * InclineResolution : default(double?);

            // ReSharper disable once RedundantAssignment
            var resistance = global::PeldaRia.Utils.BitConvertHelper.ToUInt8(data, 6);

            var resistanceMode = global::PeldaRia.Utils.BitConvertHelper.Lsn(data, 7);
        }
    }
}
