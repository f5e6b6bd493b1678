namespace Sydenor.Backend.Device.Ant.StagesCycling
{
    /// <summary>
    /// Model numbers of Stages Cycling devices, by name. The numbers the devices send are not in this tree, so
    /// the members keep their declared order.
    /// </summary>
    public enum ModelNumber : ushort
    {
        PowerMeter,
        Sb20
    }
}
