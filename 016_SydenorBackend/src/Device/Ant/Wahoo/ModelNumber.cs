namespace Sydenor.Backend.Device.Ant.Wahoo
{
    /// <summary>
    /// Model numbers of Wahoo devices, by name. The numbers the devices send are not in this tree, so
    /// the members keep their declared order.
    /// </summary>
    public enum ModelNumber : ushort
    {
        TickrRun,
        Kickr,
        KickrBike,
        Snap,
        Core
    }
}
