/*
 * Defines ANT+ fitness equipment values: capability flags, equipment type codes, and general
 * status values and bits.
 */
using System;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    /// <summary>
    /// An int flags set; for example, basic resistance plus simulation combine as 1 | 4 = 5.
    /// </summary>
    [Flags]
    public enum FeCapabilitiesFlags
    {
        BasicResistanceSupport = 1 << 0,
        TargetPowerSupport = 1 << 1,
        SimulationModeSupport = 1 << 2
    }

    public enum FeDeviceType : byte
    {
        General = 0x10,
        Treadmill = 0x13,
        Elliptical = 0x14,
        StationaryBike = 0x15,
        Rower = 0x16,
        Climber = 0x17,
        NordicSkier = 0x18,
        Trainer = 0x19
    }

    public enum FeGeneralCapabilitiesBits : byte
    {
        HrSourceType1 = 1 << 0,
        HrSourceType2 = 1 << 1,
        DistanceTraveledEnabled = 1 << 2,
        VirtualSpeed = 1 << 3
    }

    /// <summary>
    /// Implicit values run from Reserved 0 through Finished 4.
    /// </summary>
    public enum FeGeneralStatus : byte
    {
        Reserved,
        Asleep,
        Ready,
        InUse,
        Finished
    }

    /// <summary>
    /// Status bits occupy 0 to 2, and LapToggle is bit 3, value 8.
    /// </summary>
    public enum FeGeneralStatusBits : byte
    {
        Status1 = 1 << 0,
        Status2 = 1 << 1,
        Status3 = 1 << 2,
        LapToggle = 1 << 3
    }
}
