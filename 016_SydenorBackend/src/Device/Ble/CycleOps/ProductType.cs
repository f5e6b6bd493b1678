namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// CycleOps product, from the product ID of the device's PnP ID (IDs with no member are
    /// Unknown).
    /// </summary>
    public enum ProductType
    {
        Unknown = 0,
        MagneticTrainer = 1,
        FluidTrainer = 2,
        DirectDriveTrainer = 3,
        PowerBeam = 4,
        Phantom = 5
    }
}
