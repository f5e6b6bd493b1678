namespace Sydenor.Backend.Device.Ant.Common
{
    public readonly struct BatteryStatus
    {
        public const byte InvalidBatteryValue = 0xFF;
        public const byte InvalidVoltageValue = 0xF;
        private const double FractionalVoltageResolution = 256.0;

        // page 51
        public byte? BatteryLevel { get; }

        // page 48
        public double? Voltage { get; }

        // page 52
        public BatteryLifeStatus BatteryLife { get; }

        /// <summary>
        /// From the battery fields of a page: the level byte (absent on some profiles), the
        /// fractional voltage in 1/256 V, and the descriptive byte, whose low nibble is the coarse
        /// voltage (0xF: no voltage) and whose bits 4-6 are the life status.
        /// </summary>
        public BatteryStatus(byte? level, byte fractionalVoltage, byte descriptive)
        {
            var coarseVoltage = (byte)(descriptive & 0x0F);
            Voltage = coarseVoltage == InvalidVoltageValue
                ? (double?)null
                : coarseVoltage + fractionalVoltage / FractionalVoltageResolution;
            BatteryLife = (BatteryLifeStatus)((descriptive >> 4) & 0x07);
            BatteryLevel = GetBatteryLevel(level, BatteryLife);
        }

        /// <summary>
        /// When no level byte is present or it is 0xFF, a percentage is estimated from the life
        /// status; other statuses give null.
        /// </summary>
        private static byte? GetBatteryLevel(byte? level, BatteryLifeStatus batteryStatus)
        {
            if (level == null || level == InvalidBatteryValue)
            {
                switch (batteryStatus)
                {
                case BatteryLifeStatus.New:
                    return 100;
                case BatteryLifeStatus.Good:
                    return 75;
                case BatteryLifeStatus.Ok:
                    return 50;
                case BatteryLifeStatus.Low:
                    return 25;
                case BatteryLifeStatus.Critical:
                    return 0;
                }
                return null;
            }
            return level;
        }
    }
}
