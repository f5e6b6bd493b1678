namespace Sydenor.Backend.Device.Ant.Wahoo
{
    /// <summary>
    /// Hardware revisions of the Kickr, by name. The numbers the devices send are not in this tree,
    /// so the members keep their declared order.
    /// </summary>
    public enum KickrRevision : ushort
    {
        Kickr14,
        Kickr16,
        Kickr17,
        Kickr18
    }
}
