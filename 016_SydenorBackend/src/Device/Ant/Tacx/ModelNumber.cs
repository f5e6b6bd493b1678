namespace Sydenor.Backend.Device.Ant.Tacx
{
    /// <summary>
    /// Model numbers of Tacx devices, by name. The numbers the devices send are not in this tree, so
    /// the members keep their declared order.
    /// </summary>
    public enum ModelNumber : ushort
    {
        SatoriSmart,
        FlowSmart,
        VortexSmart,
        BushidoSmart,
        GeniusSmart,
        NeoSmart,
        Neo2Smart,
        Neo2TSmart,
        NeoSmartBike,
        FluxSmart,
        Flux2Smart,
        Magnum,
        HearRateBeltSmart
    }
}
