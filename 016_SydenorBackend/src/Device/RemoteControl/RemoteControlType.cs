namespace Sydenor.Backend.Device.RemoteControl
{
    public enum RemoteControlType
    {
        /// <summary>
        /// None is zero, the default when no remote is identified.
        /// </summary>
        None,
        ZwiftClick = 1,
        ZwiftRide = 2,
        WahooShiftButtonsV1 = 3,
        WahooShiftButtonsV2 = 4,
        WahooShiftButtonsV3 = 5,
        EliteSquareButtons = 6,
        CycplusBc2 = 7,

        // Remote types the UI keeps default bindings for; no controller of 016 reports them.
        SmartTrainer = 8,
        RC1 = 9,
        Smartdiee = 10,
        SiteDesktop = 11,
        Generic = 12,
        Sterzo = 13,
        StzBoard = 14,
    }
}
