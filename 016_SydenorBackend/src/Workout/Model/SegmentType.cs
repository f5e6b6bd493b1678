/*
 * Segment target kinds with lowercase wire names given by EnumMember. PowerWeight's name is wkg;
 * the others match their member names.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Workout.Model
{
    public enum SegmentType {
        [EnumMember(Value = "none")]
        None,
        [EnumMember(Value = "power")]
        Power,
        [EnumMember(Value = "wkg")]
        PowerWeight,
        [EnumMember(Value = "ftp")]
        Ftp,
        [EnumMember(Value = "slope")]
        Slope,
        [EnumMember(Value = "cadence")]
        Cadence,
    }
}
