namespace Sydenor.Backend.Device.Ant.Saris
{
    /// <summary>
    /// Model numbers of Saris devices, by name. The numbers the devices send are not in this tree, so
    /// the members keep their declared order.
    /// </summary>
    public enum ModelNumber : ushort
    {
        HammerH1H2,
        HammerH3,
        Magnus,
        MagnusM2
    }
}
