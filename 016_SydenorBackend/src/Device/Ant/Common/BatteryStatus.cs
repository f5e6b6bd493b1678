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
