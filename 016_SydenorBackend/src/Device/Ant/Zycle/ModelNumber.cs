namespace Sydenor.Backend.Device.Ant.Zycle
{
    /// <summary>
    /// Model numbers of Zycle devices, by name. The numbers the devices send are not in this tree, so
    /// the members keep their declared order.
    /// </summary>
    public enum ModelNumber : ushort
    {
        ZBike,
        ZPro,
        ZDrive,
        ZDrivePlus,
        Classic1,
        Classic2,
        Go,
        Go2,
        Pro1,
        Pro2,
        Pro3,
        Air,
        AirLite,
        BikeV1,
        BikeV2
    }
}
