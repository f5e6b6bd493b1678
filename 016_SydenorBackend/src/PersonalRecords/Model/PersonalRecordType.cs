/*
 * Lists personal record types. The last three names are aliases that share the values of the first
 * three. For example, Distance and LongestRide are both 0 and compare equal.
 */
namespace Sydenor.Backend.PersonalRecords.Model
{
    public enum PersonalRecordType
    {
        LongestRide,
        BiggestClimb,
        MostEnergy,
        NewFtp,
        PeakPower1Min,
        PeakPower5Min,
        PeakPower20Min,
        MaxAveragePower,
        MaxAveragePowerWkg,
        MaxNormalizedPower,
        MaxNormalizedPowerWkg,
        // Other names of the records above.
        Distance = LongestRide,
        ElevationGain = BiggestClimb,
        Energy = MostEnergy
    }
}
