namespace Sydenor.Backend.Device.Ant.Wattbike
{
    /// <summary>
    /// Hardware revisions of the Atom (model 26), by name. The numbers the devices send are not in
    /// this tree, so the members keep their declared order.
    /// </summary>
    public enum HwRevision : ushort
    {
        AtomR1_2017,
        AtomR2_2020
    }
}
