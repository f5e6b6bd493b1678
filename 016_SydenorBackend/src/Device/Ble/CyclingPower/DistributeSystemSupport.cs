namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Whether the power sensor may be used in a distributed (e.g. left/right pedal) system; bits 20-21 of the feature.
    /// </summary>
    public enum DistributeSystemSupport
    {
        Unspecified = 0,
        NotForUseInDistributedSystem = 1,
        CanBeUsedInDistributedSystem = 2,
        Reserved = 3
    }
}
