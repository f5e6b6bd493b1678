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
    }
}
