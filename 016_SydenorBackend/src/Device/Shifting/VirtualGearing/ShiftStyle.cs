namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public enum ShiftStyle
    {
        /// <summary>
        /// Sequential is zero, the default style.
        /// </summary>
        Sequential = 0,
        ShimanoA = 1,
        ShimanoB = 2,
        Sram = 3,
        SequentialMulti,
        SramMulti,
        /// <summary>
        /// No shifting style: shift inputs are left unclaimed.
        /// </summary>
        Off,
    }
}
