namespace Sydenor.Backend.Device.Ant.Wahoo
{
    /// <summary>
    /// Hardware revisions of the Snap, by name. The numbers the devices send are not in this tree,
    /// so the members keep their declared order.
    /// </summary>
    public enum SnapRevision : ushort
    {
        SnapRevisionA,
        SnapRevisionB,
        SnapRevisionC,
        SnapRevisionD
    }
}
