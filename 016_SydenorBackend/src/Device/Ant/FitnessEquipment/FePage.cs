namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    /// <summary>
    /// Fitness equipment data page numbers; the hex suffix in each name repeats the page byte. TargetPower,
    /// UserConfiguration and CapabilitiesData0X36 name the same pages as the control and
    /// capabilities pages, so compare by value, not by name.
    /// </summary>
    public enum FePage : byte
    {
        GeneralFeData0X10 = 0x10,
        GeneralSettingsPage0X11 = 0x11,
        GeneralMetabolicPage0X12 = 0x12,
        SpecificTreadmillPage0X13 = 0x13,
        SpecificEllipticalPage0X14 = 0x14,
        LegacyStationaryBike0X15 = 0x15,
        SpecificRowerPage0X16 = 0x16,
        SpecificClimberPage0X17 = 0x17,
        SpecificNordicSkierPage0X18 = 0x18,
        SpecificTrainerBikePage0X19 = 0x19,
        SpecificTrainerTorque0X1A = 0x1A,
        BasicResistanceControlPage0X30 = 0x30,
        TargetPower = 0x31,
        TargetPowerControlPage0X31 = 0x31,
        WindResistanceControlPage0X32 = 0x32,
        TrackResistanceControlPage0X33 = 0x33,
        CapabilitiesData0X36 = 0x36,
        FeCapabilitiesPage0X36 = 0x36,
        FeUserConfiguration0X37 = 0x37,
        UserConfiguration = 0x37,
        CommandStatusResponse0X47 = 0x47,
        ManufacturerIdentification0X50 = 0x50,
        ProductInformation0X51 = 0x51,
        ManufacturerSpecific0xF0 = 0xF0,
        ManufacturerSpecific0xF1 = 0xF1,
        ManufacturerSpecific0xF2 = 0xF2,
        ManufacturerSpecific0xF3 = 0xF3,
        ManufacturerSpecific0xF4 = 0xF4,
        ManufacturerSpecific0xF5 = 0xF5,
        ManufacturerSpecific0xF6 = 0xF6,
        ManufacturerSpecific0xF7 = 0xF7,
        ManufacturerSpecific0xF8 = 0xF8,
        ManufacturerSpecific0xF9 = 0xF9,
        ManufacturerSpecific0xFA = 0xFA,
        ManufacturerSpecific0xFB = 0xFB,
        ManufacturerSpecific0xFC = 0xFC,
        ManufacturerSpecific0xFD = 0xFD,
        ManufacturerSpecific0xFE = 0xFE,
        ManufacturerSpecific0xFF = 0xFF
    }
}
